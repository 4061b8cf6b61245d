// Stand-in for SimpleNetCore.ReflectionTool (SimpleNet): finds the classes that derive from or implement a type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SimpleNetCore
{
    public static class ReflectionTool
    {
        /// <summary>
        /// The concrete classes assignable to parentType (not parentType itself), from parentType's
        /// assembly, or from every loaded assembly when isAllAssembly is true.
        /// </summary>
        public static Type[] FastGetChildTypes(Type parentType, bool isAllAssembly = false)
        {
            Assembly[] assemblies = isAllAssembly ? AppDomain.CurrentDomain.GetAssemblies() : new Assembly[] { parentType.Assembly };
            List<Type> result = new List<Type>();
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null && type != parentType && !type.IsAbstract && !type.IsInterface && parentType.IsAssignableFrom(type))
                    {
                        result.Add(type);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
