// Stand-in for the host editor's plugin API: only the members that the effects and the example call.
using System;

namespace PaintDotNet
{
    /// <summary>
    /// What the host lists for a plugin.
    /// </summary>
    public interface IPluginSupportInfo
    {
        string Author { get; }
        string Copyright { get; }
        string DisplayName { get; }
        Version Version { get; }
        Uri WebsiteUri { get; }
    }

    /// <summary>
    /// Names the IPluginSupportInfo class that the host creates for the effect it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginSupportInfoAttribute : Attribute
    {
        public PluginSupportInfoAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
        public string DisplayName { get; set; }
    }
}
