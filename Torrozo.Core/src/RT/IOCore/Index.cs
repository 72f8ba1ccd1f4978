/*
 * Name-indexed access to shared IOGroupManager points; null when absent or mistyped.
 */
using System;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.IOCore
{
    public class Index<T> where T: class
    {
		public T this[string name]
		{
		    get
		    {
			    return Singleton<IOGroupManager>.Instance.GetIO<T>(name);
		    }
		}
    }
}
