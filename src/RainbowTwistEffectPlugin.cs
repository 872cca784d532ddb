/*
 * Paints each pixel from its position rather than its colour, using its distance and angle around
 * a centre inside the selection to draw colour spirals. OnCreatePropertyCollection declares five
 * settings, and OnCreateConfigUI labels them for the language captured when the class is first
 * used. OnSetRenderInfo copies the chosen values into the Amount fields, the only state that
 * rendering shares. OnRender passes each rectangle to Render, which turns every pixel into a polar
 * distance and angle and hands them to the colour function picked by Amount5. Each colour function
 * adds the angle to the scaled distance to form a phase, then builds channels from sine, cosine or
 * tangent waves centred on Amount1 with a swing of Amount2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

/////////////////////Supporting Infos  :
namespace RainbowTwistEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author { get { return "MelraRio"; } }
        public string Copyright { get { return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string DisplayName { get { return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; } }
        public Version Version { get { return this.GetType().Assembly.GetName().Version; } }
        public Uri WebsiteUri { get { return new Uri("http://forums.getpaint.net/index.php?showtopic=7182"); } }
        public string plugin_browser_Keywords
        {
            get
            {
                // CultureInfo.Name is "fr" or "ru" only for the neutral cultures, so a specific
                // culture such as fr-FR falls through to the English text.
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        return "texture|sinus|trigonométrie|tourbillon|spirale|couleur";
                    case "ru":
                        return "ru|Радужная спираль|rainbow|twist|spiral|texture|colorful";
                    default:
                        return "rainbow|twist|spiral|texture|colorful";
                }
            }
        }
        public string plugin_browser_Description
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        return "Utilise des formules trigonométriques (sinus, cosinus) pour mixer en spirales les trois canaux de couleurs.";
                    case "ru":
                        return "Use formulas with sinusoid curves to mix in rainbow twist the three channels of colors.";
                    default:
                        return "Use formulas with sinusoid curves to mix in rainbow twist the three channels of colors.";
                }
            }
        }
    }
    /// <summary>
    /// The attribute ties the effect to PluginSupportInfo. OnSetRenderInfo fills the five Amount
    /// fields from the dialog's token, and OnRender reads them for every pixel.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Rainbow Twist")]
    public class RainbowTwistEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Read once, when the class is first used, so StaticName, StaticCopyright and the dialog
        /// labels keep that language. EnglishName is exactly "French" or "Russian" only for neutral
        /// cultures; a name such as "French (France)" gets English.
        /// </summary>
        public static string UICultureEnglishName = System.Globalization.CultureInfo.CurrentUICulture.EnglishName;
        public static string StaticName
        {
            get
            {
                if (UICultureEnglishName == "French") { return "Spirale arc-en-ciel"; }
                if (UICultureEnglishName == "Russian") { return "Радужная спираль"; }
                else { return "Rainbow Twist"; }
            }
        }
        public static string StaticDescription
        {
            get
            {
                // Unlike StaticName, this reads the culture on every call, so the two can differ
                // if the UI culture changes after the class was first used.
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        return "Utilise des formules trigonométriques (sinus, cosinus) pour mixer en tourbillon les trois canaux de couleurs.";
                    case "ru":
                        return "Use formulas with sinusoid curves to mix in rainbow twist the three channels of colors.";
                    default:
                        return "Use formulas with sinusoid curves to mix in rainbow twist the three channels of colors.";
                }
            }
        }
        public static string StaticCopyright
        {
            get
            {
                if (UICultureEnglishName == "French") { return "Copyright ©2017 par MelraRio\nTous droits réservés."; }
                if (UICultureEnglishName == "Russian") { return "Copyright ©MelraRio, 2017\nВсе права защищены."; }
                else { return "Copyright ©2017 by MelraRio\nAll rights reserved."; }
            }
        }
        /// <summary>
        /// Bitmap(Type, string) loads the embedded resource RainbowTwist.png from this type's
        /// namespace in its assembly, and builds a new bitmap on every read.
        /// </summary>
        public static System.Drawing.Image StaticIcon { get { return new System.Drawing.Bitmap(typeof(RainbowTwistEffectPlugin), "RainbowTwist.png"); } }
        public static string SubmenuName { get { return "Texture"; } }
        /// <summary>
        /// These names are the keys that link OnCreatePropertyCollection, OnCreateConfigUI and
        /// OnSetRenderInfo, so each one must be used the same way in all three.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5
        }
        /// <summary>
        /// The order sets the index stored in Amount5: 0 draws FuncS, 1 FuncT, 2 FuncC and 3 FuncG,
        /// so reordering the members changes which mode each label selects.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4,
        }
        int Amount1 = 128; // Slider [0,255] Brightness
        int Amount2 = 128; // Slider [0,255] Contrast
        int Amount3 = 20; // Slider [-1000, 1000] Radius
        Pair<double, double> Amount4 = Pair.Create(0.0, 0.0); // PanControl Original position
        byte Amount5 = 0; // Choice Color mode 

        /// <summary>
        /// The name and icon are resolved when the effect is constructed, using the language
        /// captured in UICultureEnglishName.
        /// </summary>
        public RainbowTwistEffectPlugin() : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable) { }
        /// <summary>
        /// The defaults match the field initialisers, and these ranges bound the values
        /// OnSetRenderInfo reads.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            props.Add(new Int32Property(PropertyNames.Amount1, 128, 0, 255));
            props.Add(new Int32Property(PropertyNames.Amount2, 128, 0, 255));
            props.Add(new Int32Property(PropertyNames.Amount3, 20, -1000, 1000));
            // Each axis runs from -1 to 1, in fractions of half the selection size, so -1 and 1 are
            // the selection's edges and 0,0 is its centre.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount4, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount5, Amount5Options.Amount5Option1, false));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls, then gives the origin control its image and steps,
            // and relabels every control for the captured language.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // The choice control is looked up once, so each language branch below can rename its
            // four options.
            PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
            // The selection's bounding box is cut from the source and placed under the origin
            // control, so the point the user picks lies over the same area that Render measures
            // coordinates from.
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource imgThumb = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.StaticImageUnderlay, imgThumb);
            // The steps are in fractions of half the selection: 0.05 is one fortieth of the width or height.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DecimalPlaces, 3);

            // The labels change only what the dialog shows; the property names and the option
            // order that rendering relies on stay the same.
            if (UICultureEnglishName == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Luminosité");
                configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Contrast");
                configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Rayon");
                configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Origine");
                configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Mode de couleur");
                Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "Arc-en-ciel S");
                Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "Arc-en-ciel T");
                Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option3, "Bonbon acidulé");
                Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option4, "Gris");
            }
            else if (UICultureEnglishName == "Russian")
            {
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Яркость");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Контрастность");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Радиус");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Смещение центра");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Цветовой режим");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option1, "Радуга S");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option2, "Радуга T");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option3, "Леденец");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option4, "Оттенки серого");
            }
            else // English and other languages
            {
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Brightness");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Contrast");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Radius");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Origine");
                configUI.SetPropertyControlValue(RainbowTwistEffectPlugin.PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Color mode");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option1, "Rainbow S");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option2, "Rainbow T");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option3, "Sweet Candy");
                Amount5Control.SetValueDisplayName(RainbowTwistEffectPlugin.Amount5Options.Amount5Option4, "Grey");
            }

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies the dialog's values into the fields before OnRender reads them; Render and
            // the colour functions never read the token.
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount4).Value;
            // The choice value is an Amount5Options member, and unboxing it through int gives its
            // position, 0 to 3, which Render maps to a colour function.
            Amount5 = ((byte)(int)(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value));
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            Version effectVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string effectVersionString = (" V" + effectVersion.Major + "." + effectVersion.Minor + "." + effectVersion.Build + "." + effectVersion.Revision + "\n\n" + StaticDescription + "\n");
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = (StaticName + effectVersionString + "\n" + StaticCopyright);
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Renders rois[startIndex] through rois[startIndex + length - 1]. Each pixel depends only
        /// on its coordinates, the selection and the fields, so the rectangles can be drawn in any
        /// order.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Coordinates are measured from the selection's bounding box, not from the rectangle
            // being drawn, so every rectangle shares one centre.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int ox = selection.Left, oy = selection.Top;
            int sw = selection.Right - selection.Left, sh = selection.Bottom - selection.Top;
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, and returning leaves the rest of this
                // rectangle unwritten by this call.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // The pan value is a fraction of half the selection size, so the centre is
                    // shifted by up to half a selection width or height, onto its edge. For example,
                    // with a selection at ox = 50 that is sw = 200 wide, First = 0 and x = 150, nx =
                    // 150 - 100 - 50 = 0, which is the selection's middle. First = 0.5 moves the
                    // centre 50 px to the right.
                    int nx = ((int)(-Amount4.First * sw / 2 + x - (sw / 2))) - ox;
                    // Works the same way along y with Second and the selection height, so Second =
                    // 0.5 moves the centre down by a quarter of the height.
                    int ny = ((int)(-Amount4.Second * sh / 2 + y - (sh / 2))) - oy;
                    // Copying the source first means an Amount5 outside 0 to 3 keeps the source
                    // pixel; otherwise the copy is overwritten below and the source colour plays
                    // no part.
                    dst[x, y] = src[x, y];
                    // Atan2 gives an angle in [-π, π]. The callee divides the distance by Amount3,
                    // so the phase grows by one radian every Amount3 pixels outward, and a
                    // negative radius turns the twist the other way. A radius of 0 leaves the
                    // distance unscaled, to avoid dividing by zero.
                    if (Amount5 == 0) dst[x, y] = FuncS((Math.Sqrt((nx * nx) + (ny * ny))), Math.Atan2(ny, nx));
                    else if (Amount5 == 1) dst[x, y] = FuncT((Math.Sqrt((nx * nx) + (ny * ny))), Math.Atan2(ny, nx));
                    else if (Amount5 == 2) dst[x, y] = FuncC((Math.Sqrt((nx * nx) + (ny * ny))), Math.Atan2(ny, nx));
                    else if (Amount5 == 3) dst[x, y] = FuncG((Math.Sqrt((nx * nx) + (ny * ny))), Math.Atan2(ny, nx));
                }
            }
        }
        /// <summary>
        /// Computes the same three phase-shifted waves as FuncS and averages them before clamping,
        /// so the grey keeps a channel's overshoot. Because the first and third waves cancel, the
        /// grey mostly follows the middle one. With Amount1 = 128, Amount2 = 128 and a phase of 0,
        /// the waves are 128, 256 and 128, and d = 512 / 3 = 170 in all three channels.
        /// </summary>
        ColorBgra FuncG(double sqr, double t)
        {
            if (Amount3 != 0)
                sqr = sqr / Amount3;
            int b = (int)(Amount1 + Amount2 * (Math.Sin(sqr + t)));
            int c = (int)(Amount1 + Amount2 * (Math.Sin((Math.PI / 2) + sqr + t)));
            int a = (int)(Amount1 + Amount2 * (Math.Sin((Math.PI) + sqr + t)));
            int d = (a + b + c) / 3;
            return ColorBgra.FromBgr(Int32Util.ClampToByte(d), Int32Util.ClampToByte(d), Int32Util.ClampToByte(d));
        }
        /// <summary>
        /// Blue follows the sine of the phase, green is a quarter turn ahead (the cosine) and red
        /// is half a turn ahead (the negated sine), so the channels peak at different angles and
        /// the colours cycle around the spiral. With 128 and 128 at phase 0, blue is 128, green is
        /// 256 clamped to 255, and red is 128.
        /// </summary>
        ColorBgra FuncS(double r, double t)
        {
            if (Amount3 != 0)
                r = r / Amount3;
            int b = (int)(Amount1 + Amount2 * (Math.Sin(r + t)));
            int c = (int)(Amount1 + Amount2 * (Math.Sin((Math.PI / 2) + r + t)));
            int a = (int)(Amount1 + Amount2 * (Math.Sin((Math.PI) + r + t)));
            return ColorBgra.FromBgr(Int32Util.ClampToByte(b), Int32Util.ClampToByte(c), Int32Util.ClampToByte(a));
        }
        /// <summary>
        /// Blue uses the tangent, which grows without bound toward each odd multiple of π/2 and
        /// gives sharp blue bands there. Green is the cosine and red its negation, so the two
        /// mirror each other around Amount1. At phase 0 with 128 and 128, blue is 128, green is 255
        /// after clamping 256, and red is 0.
        /// </summary>
        ColorBgra FuncC(double r, double t)
        {
            if (Amount3 != 0)
                r = r / Amount3;
            int b = (int)(Amount1 + Amount2 * (Math.Tan(r + t)));
            int a = (int)(Amount1 + Amount2 * (Math.Cos((Math.PI) + r + t)));
            int c = (int)(Amount1 + Amount2 * (Math.Sin((Math.PI / 2) + r + t)));
            return ColorBgra.FromBgr(Int32Util.ClampToByte(b), Int32Util.ClampToByte(c), Int32Util.ClampToByte(a));
        }
        /// <summary>
        /// All three channels use the tangent. Because tan repeats every π, red follows blue apart
        /// from rounding, and green equals -1/tan of the phase, so it jumps where blue is near
        /// zero. At phase π/4 with 128 and 128, blue and red are 256 clamped to 255, and green is
        /// 0.
        /// </summary>
        ColorBgra FuncT(double r, double t)
        {
            if (Amount3 != 0)
                r = r / Amount3;
            int b = (int)(Amount1 + Amount2 * (Math.Tan(r + t)));
            int c = (int)(Amount1 + Amount2 * (Math.Tan((Math.PI / 2) + r + t)));
            int a = (int)(Amount1 + Amount2 * (Math.Tan((Math.PI) + r + t)));
            return ColorBgra.FromBgr(Int32Util.ClampToByte(b), Int32Util.ClampToByte(c), Int32Util.ClampToByte(a));
        }
    }
}
