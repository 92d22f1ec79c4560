// Stand-in for the host framework: the base class of a customization package's plug-in, whose
// methods the host calls when the package is published. Written from the callers in src/.
using System;

namespace Customization
{
    public abstract class CustomizationPlugin
    {
        /// <summary>Called after the package is published.</summary>
        public virtual void OnPublished() { }

        /// <summary>Called when the package updates the database.</summary>
        public virtual void UpdateDatabase() { }

        /// <summary>Writes a line to the publishing log (here the console).</summary>
        public void WriteLog(string message)
        {
            Console.Out.WriteLine(message);
        }
    }
}
