using System.Collections.Generic;
using System.Reflection;
using NORDENEX.Base;

namespace NORDENEX
{
    /// <summary>
    /// One loaded plugin assembly and the items MainForm.LoadPlugins registered from it.
    /// </summary>
    class Plugin
    {
        public Plugin(Assembly assembly)
        {
            Assembly = assembly;
        }

        public readonly Assembly Assembly;
        public readonly List<Tool> ToolItems = new List<Tool>();
        public readonly List<Modifier> ModItems = new List<Modifier>();
        public readonly List<FileType> TypeItems = new List<FileType>();
        public readonly List<Information> InfoItems = new List<Information>();
    }
}
