using System;
using System.Linq;


using System.Reflection;

namespace CommonCL
{
    /// <summary>
    /// This classs loads a assembly given an assembly path and then loads a class within the assembly. To use this class pass
    /// the path of the assembly to load in the constructor, for T specify the interfce or class to load from the assembly, and
    /// put the fully specified assembly qualified class name in the ClassName property.
    /// eg, DeviceLoader<IDevice> devLoader = new DeviceLoader/IDevice>(@"Ingenico PX7 SCA API.dll");
    ///     IDevice dev = devLoader.LoadClass();
    /// If all was successful then you can use dev as if it IDevice comes from "Ingenico PX7 SCA API.dll"
    /// </summary>
    /// <typeparam name="T">T is the interface you want to implement</typeparam>
    public class DeviceLoader<T>
    {
        string    _assemblyPath;
        Assembly  _assem;

        public DeviceLoader(string assemblyPath) { _assemblyPath = assemblyPath; }

        public T CreateObject() 
        {
            _assem = Assembly.LoadFrom(_assemblyPath);

            //Verify Publickey is the same as the core dll
            if (!GetType().Assembly.GetName().GetPublicKey().SequenceEqual(_assem.GetName().GetPublicKey() ))
            {
                return default(T);
            }

            Type type = FindMatch();
            if (type != null)
            {
                return (T)_assem.CreateInstance(type.FullName);
            }
            
            return default(T); 
        }

        public T CreateObjectNoPublicKey()
        {
            _assem = Assembly.LoadFrom(_assemblyPath);

            Type type = FindMatch();
            if (type != null)
            {
                return (T)_assem.CreateInstance(type.FullName);
            }

            return default(T);
        }

        private Type FindMatch()
        {
            Type[] types = _assem.GetTypes();

            Type type = typeof(T);

            foreach (Type t in types)
            {
                if (type.IsAssignableFrom(t) && !t.IsAbstract)
                {
                    return t;
                }
            }
            return null;
        }
    }
}
