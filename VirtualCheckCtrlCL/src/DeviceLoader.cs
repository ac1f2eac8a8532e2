using System;
using System.IO;
using System.Reflection;

namespace VirtualCheckCtrlCL {
  /// <summary>Class that will Search for or Create Instances of IVirtualCheckDevice Objects</summary>
  public class DeviceLoader {
    /// <summary>Instantiates the Object from the Assembly in the provided Path</summary>
    /// <param name="path">The Path of the Assembly to Load</param>
    /// <returns>An IVirtualCheckDevice instance created from the DLL at the specified path</returns>
    public IVirtualCheckDevice CreateObject(string path) {
      // Load the Assembly, Find the Type, Create it and Return it
      Assembly assem = Assembly.LoadFile(path);
      // Only the first type implementing IVirtualCheckDevice is used. Null is returned if there is
      // none.
      Type foundType = FindMatch(assem);

      if (foundType != null) {
        return (IVirtualCheckDevice)assem.CreateInstance(foundType.FullName);
      }

      return null;
    }

    /// <summary>Searches for IVirtualCheckDevice Instance</summary>
    /// <param name="path">The Root Path to leverage for the search</param>
    /// <returns>Returns the Path of the Assembly Containing the Requested Object</returns>
    public string Search(string path, string deviceId) {
      // Returns the path of the first DLL whose device reports deviceId, or null if none does.
      return SearchDirectory(path, deviceId);
    }

    /// <summary>Determines if the Provided Assembly Contains a Type Implementing IVirtualCheckDevice</summary>
    /// <param name="assem">Assembly to Search</param>
    /// <returns>The IVirtualCheckDevice Implementer</returns>
    private Type FindMatch(Assembly assem) {
      // Search all types of the provided assembly looking for a match
      Type[] types = assem.GetTypes();
      Type interfaceType = typeof(IVirtualCheckDevice);

      foreach (Type aType in types) {
        // Return the first class implementing the interface that can be created
        if (interfaceType.IsAssignableFrom(aType) && !aType.IsAbstract) {
          return aType;
        }
      }

      return null;
    }

    /// <summary>Does a Recursive Search of Provided Path</summary>
    /// <param name="path">Path of Assemblies to Search</param>
    /// <returns>Returns the Path of the Matching DLL</returns>
    private string SearchDirectory(string path, string deviceId) {
      // Search all of the assemblies files
      string[] files = Directory.GetFiles(path, "*.dll");

      // A load, type or construction failure skips that file, so one bad DLL does not stop the
      // search.
      foreach (var file in files) {
        try {
          // Load the Assembly using Reflection
          Assembly assem = Assembly.LoadFile(file);

          // Search the Assembly for IVirtualCheckDevice instance 
          Type type = FindMatch(assem);

          if (type != null) {
            // Create a new Instance
            var obj = (IVirtualCheckDevice)assem.CreateInstance(type.FullName);
            // Each plugin found is instantiated only to read its DeviceID. Files in a directory
            // are checked before its subdirectories.
            if (obj.DeviceID == deviceId) {
              return file;
            }
          }
        }

        catch (Exception) { } // Problem with loading the assembly
      }

      // Search the Assemblies Directories
      string[] directories = Directory.GetDirectories(path);

      // The search is depth-first, and the first match in any subdirectory ends it.
      foreach (var directory in directories) {
        string foundDirectory = SearchDirectory(directory, deviceId);

        if (foundDirectory != null) {
          return foundDirectory;
        }
      }
      // Failure to Find
      return null;
    }
  }
}
