// The start: does the host editor's part for one effect of RainbowTwist.dll, through the stand-in
// of its plugin API in stubs/PaintDotNet, and no more.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace RainbowTwistHost
{
    public static class Host
    {
        /// <summary>
        /// Main returns 2 when there are fewer than three arguments, 1 for any exception (only its
        /// message is printed), and 0 once the PNG is written. Its steps must run in order:
        /// culture, load, read, Open (which sets the environment parameters), dialog, Render, save.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: RainbowTwistHost.exe EFFECT IN.png OUT.png [--lang en|fr|ru] [--select X,Y,W,H] [Name=Value ...]");
                return 2;
            }
            try
            {
                string lang = "en";
                Rectangle? selection = null;
                List<string> settings = new List<string>();
                // Options after the three positional arguments may come in any order. Any other
                // argument is kept as a setting and checked only later by Apply. A trailing --lang
                // or --select reads past the end of args and throws IndexOutOfRangeException,
                // which Main turns into exit 1.
                for (int i = 3; i < args.Length; ++i)
                {
                    if (args[i] == "--lang")
                        lang = args[++i];
                    else if (args[i] == "--select")
                    {
                        // "2,4,12,8" gives a rectangle at x 2, y 4, 12 wide and 8 high. Fewer than
                        // four numbers throws, and extra numbers are ignored. int.Parse uses the
                        // current culture, which --lang does not change because it sets only the
                        // UI culture.
                        int[] s = args[++i].Split(',').Select(int.Parse).ToArray();
                        selection = new Rectangle(s[0], s[1], s[2], s[3]);
                    }
                    else
                        settings.Add(args[i]);
                }
                // The effects read the language once, when their type is first used, so it is set
                // before the effect is loaded.
                CultureInfo.CurrentUICulture = new CultureInfo(lang);
                PropertyBasedEffect effect = Load(args[0]);
                PrintMenuEntry(effect);

                Surface source = Read(args[1]);
                // Open stores the source and the selection on the effect. Render reads both back
                // from there, so Open has to run first.
                PropertyCollection props = Open(effect, source, selection);
                PrintDialog(effect, props);
                // Render applies the command-line settings to the same collection, after
                // PrintDialog has run, so the dialog printout shows the defaults.
                Surface destination = Render(effect, props, settings);
                // The whole picture is saved. Pixels outside the selection start as the copy of
                // the source that Render made.
                destination.CreateAliasedBitmap(destination.Bounds).Save(args[2], ImageFormat.Png);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        /// <summary>
        /// Loads the effect by its class name from the RainbowTwist assembly, as the editor loads plugins.
        /// </summary>
        public static PropertyBasedEffect Load(string name)
        {
            // Passing true to GetType makes an unknown effect name throw. The name gets the
            // namespace prefix, so "RainbowTwistFx" finds RainbowTwistEffect.RainbowTwistFx.
            // CreateInstance needs a public parameterless constructor, and the cast fails for a
            // type that is not a PropertyBasedEffect.
            Type type = Assembly.Load("RainbowTwist").GetType("RainbowTwistEffect." + name, true);
            return (PropertyBasedEffect)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The environment parameters are set before the property collection and dialog are
        /// created. ClassicTests expects the Origin control's underlay picture to match a 12×8
        /// selection given here.
        /// </summary>
        public static PropertyCollection Open(PropertyBasedEffect effect, Surface source, Rectangle? selection)
        {
            effect.EnvironmentParameters = new EffectEnvironmentParameters(source, selection);
            return effect.CreatePropertyCollection();
        }

        /// <summary>
        /// Applies the settings, copies the source to a new destination and renders the selection's
        /// rectangle into it.
        /// </summary>
        public static Surface Render(PropertyBasedEffect effect, PropertyCollection props, IEnumerable<string> settings)
        {
            foreach (string setting in settings)
                Apply(props, setting);
            // The source is read back from the environment parameters, so this works only on an
            // effect that has been through Open.
            Surface source = effect.EnvironmentParameters.SourceSurface;
            Surface destination = new Surface(source.Width, source.Height);
            // Copying pixel by pixel makes the destination start equal to the source. The effect
            // then draws only the selection's rectangle over this copy.
            for (int y = 0; y < source.Height; ++y)
                for (int x = 0; x < source.Width; ++x)
                    destination[x, y] = source[x, y];
            // SetRenderInfo must come before Render. It hands the effect the token over props,
            // which now hold the settings, along with both surfaces.
            effect.SetRenderInfo(new PropertyBasedEffectConfigToken(props), new RenderArgs(destination), new RenderArgs(source));
            // A single rectangle is rendered (start index 0, length 1). It is the selection, or
            // the whole surface bounds when the selection is null.
            effect.Render(new[] { effect.EnvironmentParameters.GetSelection(source.Bounds).GetBoundsInt() }, 0, 1);
            return destination;
        }

        /// <summary>
        /// Sets one property from Name=Value, with numbers in the invariant culture and a choice by
        /// its name.
        /// </summary>
        static void Apply(PropertyCollection props, string setting)
        {
            // Splitting into at most two parts keeps any later '=' inside the value. The property
            // is looked up before the '=' check, so an unknown name fails first even when the '='
            // is missing.
            string[] parts = setting.Split(new[] { '=' }, 2);
            Property property = props[parts[0]];
            string text = parts.Length == 2 ? parts[1] : throw new FormatException("A setting is Name=Value, not " + setting);
            CultureInfo invariant = CultureInfo.InvariantCulture;
            // Each assignment goes through the property's own range or choice check. A property of
            // any other type is left unchanged without an error.
            if (property is Int32Property)
                property.Value = int.Parse(text, invariant);
            else if (property is DoubleProperty)
                property.Value = double.Parse(text, invariant);
            else if (property is BooleanProperty)
                property.Value = bool.Parse(text);
            else if (property is DoubleVectorProperty)
            {
                // "Amount4=0.5,-0.5" gives the pair (0.5, -0.5). The invariant culture keeps '.'
                // as the decimal point whatever --lang is.
                double[] v = text.Split(',').Select(s => double.Parse(s, invariant)).ToArray();
                property.Value = v.Length == 2 ? Pair.Create(v[0], v[1]) : throw new FormatException(setting + " needs two numbers");
            }
            else if (property is StaticListChoiceProperty choice)
                property.Value = choice.ValueChoices.FirstOrDefault(c => c.ToString() == text) ?? throw new FormatException(text + " is not a choice of " + property.Name);
        }

        /// <summary>
        /// Each pixel's R, G, B and A are reordered into BGRA with alpha kept. The Bitmap is
        /// disposed once the copy is complete.
        /// </summary>
        static Surface Read(string path)
        {
            using (Bitmap bitmap = new Bitmap(path))
            {
                Surface surface = new Surface(bitmap.Width, bitmap.Height);
                for (int y = 0; y < bitmap.Height; ++y)
                    for (int x = 0; x < bitmap.Width; ++x)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        surface[x, y] = ColorBgra.FromBgra(c.B, c.G, c.R, c.A);
                    }
                return surface;
            }
        }

        static void PrintMenuEntry(PropertyBasedEffect effect)
        {
            Console.WriteLine("Menu: " + effect.SubMenuName + " > " + effect.Name + " (icon " + effect.Image.Width + "x" + effect.Image.Height + ")");
            PluginSupportInfoAttribute attribute = (PluginSupportInfoAttribute)Attribute.GetCustomAttribute(effect.GetType(), typeof(PluginSupportInfoAttribute));
            if (attribute == null)
                return;
            // The class named by the attribute must have a public parameterless constructor.
            IPluginSupportInfo info = (IPluginSupportInfo)Activator.CreateInstance(attribute.Type);
            Console.WriteLine("Plugin: " + info.DisplayName + " by " + info.Author + ", version " + info.Version + ", " + info.WebsiteUri);
            Console.WriteLine(info.Copyright);
            // A plugin browser reads these beside the support info.
            foreach (PropertyInfo p in attribute.Type.GetProperties().Where(p => p.Name.StartsWith("plugin_browser_")))
                Console.WriteLine(p.Name + ": " + p.GetValue(info));
        }

        static void PrintDialog(PropertyBasedEffect effect, PropertyCollection props)
        {
            // This is a separate collection from props, holding the window title and the help text
            // that the effect may customise.
            PropertyCollection window = effect.CreateConfigUIWindowProperties();
            Console.WriteLine("Window: " + window[ControlInfoPropertyNames.WindowTitle].Value);
            if (window[ControlInfoPropertyNames.WindowHelpContent].Value != null)
                Console.WriteLine("Help (" + window[ControlInfoPropertyNames.WindowHelpContentType].Value + "): " + window[ControlInfoPropertyNames.WindowHelpContent].Value);
            foreach (PropertyControlInfo control in effect.CreateConfigUI(props).Controls)
            {
                Property p = control.Property;
                // A range is printed only when MinValue is set, which BooleanProperty and list
                // choices never do here. A null ControlType means the host picks the control.
                Console.WriteLine("Control " + p.Name + " = " + p.Value + (p.MinValue == null ? "" : " in [" + p.MinValue + "; " + p.MaxValue + "]") + (control.ControlType == null ? "" : ", " + control.ControlType));
                foreach (KeyValuePair<ControlInfoPropertyNames, object> value in control.ControlValues)
                    Console.WriteLine("  " + value.Key + ": " + (value.Value is ImageResource image ? "picture " + image.Image.Width + "x" + image.Image.Height : value.Value));
                foreach (KeyValuePair<object, string> name in control.ValueDisplayNames)
                    Console.WriteLine("  " + name.Key + ": " + name.Value);
            }
        }
    }
}
