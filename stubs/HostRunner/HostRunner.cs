// Stand-in for the CAD/CAM host's add-in loader (the host is not here). It loads the add-in
// assembly from its own folder, creates the add-in's NetHook3App subclass, calls Version with
// the host version (MCAM_VERSION, default 2300) and then Run(0), and prints the result.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mastercam.App;
using Mastercam.App.Types;

namespace HostRunner
{
    public static class Program
    {
        private const string AddInFile = "MD_CD_PST_Rename.dll";

        [STAThread]
        public static int Main()
        {
            int version;
            if (!int.TryParse(Environment.GetEnvironmentVariable("MCAM_VERSION"), out version))
                version = 2300;

            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Assembly addIn = Assembly.LoadFrom(Path.Combine(folder, AddInFile));
            Type hookType = addIn.GetTypes().First(t => t.IsSubclassOf(typeof(NetHook3App)) && !t.IsAbstract);
            NetHook3App hook = (NetHook3App)Activator.CreateInstance(hookType);

            hook.Version(version);
            MCamReturn result = hook.Run(0);
            Console.WriteLine(result);
            return result == MCamReturn.NoErrors ? 0 : 1;
        }
    }
}
