/*
 * Parses JSON text into nested Hashtables and ArrayLists in one pass over the characters, keeping
 * every scalar as a string. A stack holds the enclosing containers, hash and arr are the current
 * object and array, and donepush says whether values go into arr rather than hash. A value is
 * stored when a comma or closing bracket ends it.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections;

public class JSON : MonoBehaviour {
	
	public static Hashtable ParseJSON(string json) {
		Hashtable hash = new Hashtable();
		ArrayList stack = new ArrayList();
		ArrayList arr = new ArrayList();
		char splitChar = "\""[0];
		bool quotes = false;
		bool name = false;
		string currentString = string.Empty;
		string propertyName = string.Empty;
		bool donepush = false;
		// Skips the first and last characters, which the loop treats as the outer object's braces.
		for (int i = 1; i < json.Length-1; ++i)
		{
		    char character = json[i];
			// Inside quotes every character except the double quote, braces and commas included,
			// is added to the current string.
			if(quotes && character != splitChar)
			{
				currentString += character;
				continue;
			}
			switch(character)
			{
			// Closing a quote sets name, so even an empty "" is stored at the next comma or
			// bracket.
			case '\"':
			if(quotes)
			{
				quotes = false;
				name = true;
			}
			else
			{
				quotes = true;
				currentString = string.Empty;
			}
			break;
			// Inside an array a new object is added to arr; otherwise it becomes the value of the
			// last property name. Either way the parent is pushed.
			case '{':
			if(donepush){
				hash = new Hashtable();
				arr.Add(hash);
				stack.Add(arr);
				donepush = false;
			}else{
				hash[propertyName] = new Hashtable();
				stack.Add(hash);
				hash = (Hashtable)hash[propertyName];
				propertyName = string.Empty;
			} 
			break;
			case '[':
			if(donepush){
				arr.Add(new ArrayList());
				stack.Add(arr);
				arr = (ArrayList)arr[arr.Count-1];
			}else{
				arr = new ArrayList();
				stack.Add(hash);
				hash[propertyName] = arr;
				propertyName = string.Empty;
			}
			donepush = true;
			break;
			case ']':
			case '}':
			   if(name || currentString != string.Empty)
				{ 
					if(donepush)
					{
						arr.Add(currentString);
					} else {
						hash[propertyName] = currentString;
						propertyName= string.Empty;
					}
					name = false;
					currentString = string.Empty;
				}
				// Pops the enclosing container and resumes filling it; donepush follows its type.
				var tempobj = stack[stack.Count-1];
				stack.RemoveAt(stack.Count-1);
				if(tempobj is Hashtable)
				{
					hash = (Hashtable)tempobj;
					donepush = false;
				}
				else
				{
					arr = (ArrayList)tempobj;
					donepush = true;
				}
				
				break;
			case ':':
				propertyName=currentString;
				name = false;
				currentString = string.Empty;
				break;
			case ',':
				if(name || currentString != string.Empty)
				{ 
					if(donepush)
					{
						arr.Add(currentString);
					} else {
						hash[propertyName] = currentString;
						propertyName =  string.Empty;
					}
					name = false;
					currentString = string.Empty;
				}
				break;
			// Anything outside quotes, whitespace included, is kept; e.g. {"n": 5} stores " 5"
			// under n.
			default:
				currentString += character;
				break;
			}
		}
		
		if(name || currentString != string.Empty)
		{ 
			if(donepush)
			{
				arr.Add(currentString);
			} else {
				hash[propertyName] = currentString;
				propertyName = string.Empty;
			}
			name = false;
		}		
		return hash;
	}
}
