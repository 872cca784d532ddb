// Stand-in for the host editor's plugin API: only the members that the effects call, and the
// public calls through which a host drives an effect.
using System.Drawing;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public enum EffectFlags
    {
        Configurable
    }

    public abstract class PropertyBasedEffect
    {
        volatile bool cancelRequested;

        protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectFlags flags)
        {
            Name = name;
            Image = image;
            SubMenuName = subMenuName;
            Flags = flags;
        }

        public string Name { get; }
        public Image Image { get; }
        public string SubMenuName { get; }
        public EffectFlags Flags { get; }
        /// <summary>
        /// Set by the host before it creates the dialog or renders.
        /// </summary>
        public EffectEnvironmentParameters EnvironmentParameters { get; set; }
        protected RenderArgs DstArgs { get; private set; }
        protected RenderArgs SrcArgs { get; private set; }
        protected bool IsCancelRequested { get { return cancelRequested; } }

        public PropertyCollection CreatePropertyCollection()
        {
            return OnCreatePropertyCollection();
        }

        public ControlInfo CreateConfigUI(PropertyCollection props)
        {
            return OnCreateConfigUI(props);
        }

        /// <summary>
        /// The dialog window's title, starting as the effect's name, and its help text.
        /// </summary>
        public PropertyCollection CreateConfigUIWindowProperties()
        {
            PropertyCollection props = new PropertyCollection(new[]
            {
                new Property(ControlInfoPropertyNames.WindowTitle, Name),
                new Property(ControlInfoPropertyNames.WindowHelpContentType, null),
                new Property(ControlInfoPropertyNames.WindowHelpContent, null)
            });
            OnCustomizeConfigUIWindowProperties(props);
            return props;
        }

        public void SetRenderInfo(PropertyBasedEffectConfigToken token, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            DstArgs = dstArgs;
            SrcArgs = srcArgs;
            OnSetRenderInfo(token, dstArgs, srcArgs);
        }

        public void Render(Rectangle[] rois, int startIndex, int length)
        {
            OnRender(rois, startIndex, length);
        }

        public void SignalCancelRequest()
        {
            cancelRequested = true;
        }

        protected abstract PropertyCollection OnCreatePropertyCollection();
        protected abstract ControlInfo OnCreateConfigUI(PropertyCollection props);
        protected virtual void OnCustomizeConfigUIWindowProperties(PropertyCollection props) { }
        protected virtual void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) { }
        protected abstract void OnRender(Rectangle[] rois, int startIndex, int length);

        /// <summary>
        /// One control per property, each named after its property.
        /// </summary>
        protected static ControlInfo CreateDefaultConfigUI(PropertyCollection props)
        {
            return new ControlInfo(props);
        }
    }

    public sealed class EffectEnvironmentParameters
    {
        readonly Rectangle? selection;

        /// <summary>
        /// A null selection stands for the whole picture.
        /// </summary>
        public EffectEnvironmentParameters(Surface sourceSurface, Rectangle? selection)
        {
            SourceSurface = sourceSurface;
            this.selection = selection;
        }

        public Surface SourceSurface { get; }

        public Selection GetSelection(Rectangle boundingRectangle)
        {
            return new Selection(selection ?? boundingRectangle);
        }
    }

    public sealed class Selection
    {
        readonly Rectangle bounds;

        public Selection(Rectangle bounds)
        {
            this.bounds = bounds;
        }

        public Rectangle GetBoundsInt()
        {
            return bounds;
        }
    }

    /// <summary>
    /// Hands the effect the property values that the host set.
    /// </summary>
    public sealed class PropertyBasedEffectConfigToken
    {
        readonly PropertyCollection properties;

        public PropertyBasedEffectConfigToken(PropertyCollection properties)
        {
            this.properties = properties;
        }

        public T GetProperty<T>(object propertyName) where T : Property
        {
            return (T)properties[propertyName];
        }
    }
}
