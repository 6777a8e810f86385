namespace NORDENEX
{
    /// <summary>
    /// Describes the contents of a plugin assembly.
    /// </summary>
    public abstract class PluginPackage
    {
        /// <summary>
        /// Title under which the plugin's items are grouped.
        /// </summary>
        public abstract string GroupTitle { get; }

        /// <summary>
        /// Instances of the file types, modifiers and information items the plugin supplies.
        /// </summary>
        public abstract object[] Objects { get; }
    }
}
