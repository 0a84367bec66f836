using UnityEngine;
using System;
using System.Reflection;

namespace TorroNia
{
	public static class AssemblyTool
	{
		private static Assembly cacheAssembly = null;

		/// <summary>
		/// Properly the Name= the class name.
		/// </summary>
		public static string cacheAssemblyName = "Assembly-CSharp";

		/// <summary>
		/// Searchs the type.
		/// </summary>
		/// <returns>The type.</returns>
		/// <param name="className">Class name.</param>
		public static Type SearchType(string className)
		{
			Type t = null;
			if(cacheAssembly!=null)
			{
				// Lookup order is the cached assembly, then Type.GetType, then every loaded
				// assembly. It returns null when nothing matches.
				t = cacheAssembly.GetType(className);	
			}
			if(t == null)
			{
				t = Type.GetType (className);
			}
			if(t == null)
			{
				foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					t = assembly.GetType (className);

					// The cache is set only if the scan reaches the named assembly before finding
					// the type.
					if(cacheAssemblyName == assembly.GetName().Name)
					{
						cacheAssembly = assembly;
					}

					if(t!=null)
						break;
				}

			}
			return t;
		}
	}


}
