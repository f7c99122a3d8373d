/*
 * Registers a handler that supplies assemblies the runtime cannot find by loading them from
 * resources embedded in a given assembly. SetResolveAssemblyHook passes the executing assembly.
 * The handler maps the requested name to a resource name, reads the bytes and loads them. It
 * returns null when no resource matches, and also after a failure, once a warning has been shown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    public class ResolveReferencedAssemblies
    {
        public static void SetResolveAssemblyHook(string resPrefix)
        {
            EnableDynamicLoadingOfDll(Assembly.GetExecutingAssembly(),
                                      resPrefix);
        }

        public static void EnableDynamicLoadingOfDll(Assembly assemblyToLoadFrom, string embeddedResourcePrefix)
        {
            AppDomain.CurrentDomain.AssemblyResolve += ((sender, args) =>
                {
                    var managed = string.Empty;
                    try
                    {
                        // Get our .dll
                        managed = embeddedResourcePrefix + "." + args.Name.Split(',')[0] + ".dll";
                        using (Stream manifestResourceStream = assemblyToLoadFrom.GetManifestResourceStream(managed))
                        {
                            if (manifestResourceStream != null)
                            {
                                // Load it from our embedded resources into the app assembly
                                var buffer = new byte[manifestResourceStream.Length];
                                manifestResourceStream.Read(buffer, 0, buffer.Length);
                                return Assembly.Load(buffer);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error resolving dynamic DLL load of->\n" + managed + "\n" + e.Message,
                            "LoadAssembly", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return null;
                }
            );
        }
    }
}
