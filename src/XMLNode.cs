/*
 * A Hashtable with path lookups whose keys are separated by '>'. The walk descends only through
 * lists, so every key but the last must name an XMLNodeList and be followed by an index; e.g.
 * "items>0>name" takes list items, its first node, then that node's name entry. Any other value
 * met before the path ends is returned at once after logging the part walked.
 */
using System;
using UnityEngine;

using System.Collections;

public class XMLNode : Hashtable{

	public XMLNodeList GetNodeList(string path){
		return (XMLNodeList) GetObject(path);
	}
	
	public XMLNode GetNode(string path){
		return (XMLNode) GetObject(path);
	}
		
	public string GetValue(string path){
		return GetObject(path) as string;
	}
	
	object GetObject(string path){
		string[] split = path.Split(">"[0]);
		XMLNode current = this;
		XMLNodeList childlist = null;
		object o;
		bool fromList = false;
		for(int i=0; i<split.Length; ++i)
		{
			if(fromList){
				o = current = (XMLNode) childlist[int.Parse(split[i])];
				fromList = false;
			}else{
				o = current[split[i]];
				if( o is ArrayList)
				{
					childlist = (XMLNodeList)o;
					fromList = true;
				}else{
					if(i != split.Length-1) {
						string built = "";
						for(int u=0; u<=i; ++u)
							built +=">"+split[u];
						Debug.Log("xml path search truncated. Wanted: "+path+ " got: "+built);
					}
					return o;
				}
			}
		}
		if(fromList){
			return childlist;
		}else{
			return current;
		}
	}
}
