/*
 * Serializable list of page names, created empty so it starts non-null.
 */
using System;
using System.Collections.Generic;

namespace Encyclopedia {

[Serializable]
public class PageNameCollection
{
	public List<PageNames> Pages;
	
	public PageNameCollection()
	{
		this.Pages = new List<PageNames>();
	}
}
}//namespace
