/*
 * Fills each pixel of the rendered rectangles with a colour computed only from its position and
 * the effect settings, producing spiral colour bands around a movable centre.
 * OnCreatePropertyCollection declares the settings and OnCreateConfigUI labels them.
 * OnSetRenderInfo copies the token values into instance fields, and OnRender passes each rectangle
 * to RenderRI, which turns every pixel into a radius and an angle for Func to map to BGRA. Each
 * channel is a sine of radius plus or minus angle, shifted by that channel's own phase. Those
 * fields are the only state shared with rendering, so OnSetRenderInfo must run before OnRender.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using RainbowTwist;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace RainbowTwistEffect
{
    /// <summary>
    /// A configurable Paint.NET effect placed under the "Texture" submenu; its name, icon and
    /// submenu come from the static properties below.
    /// </summary>
    public sealed class RainbowTwistFx : PropertyBasedEffect
    {
        public static string StaticName 
        {
            // An exact string comparison against the cached UI culture name picks the French or
            // English effect title.
            get { return (UICultureEnglishName == "French" ? "Spirale Arc-en-ciel" : "Rainbow Twist"); }
        }

        public static Bitmap StaticImage
        {
            get {return RainbowTwist.Resource.RainbowTwist; }
        }

        public static Bitmap OffsetImage
        {
            get { return RainbowTwist.Resource.Offset; }
        }

        public static string StaticSubMenuName
        {
            get { return "Texture"; }
        }

        public RainbowTwistFx()
            : base(RainbowTwistFx.StaticName, RainbowTwistFx.StaticImage, RainbowTwistFx.StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Read once, when the type is initialised, and shared by StaticName and OnCreateConfigUI,
        /// so both pick the same language.
        /// </summary>
        public static string UICultureEnglishName = CultureInfo.CurrentUICulture.EnglishName;

        /// <summary>
        /// Keys that tie each property to its control and to the value read back in
        /// OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            XFact,
            YFact,
            AngleR,
            AngleG,
            AngleB,
            Offset,
            LevelR,
            LevelG,
            LevelB,
            ChoiceR,
            ChoiceG,
            ChoiceB,
            LinesLev,
            Lines,
            Ratio
        }

        #region Settings
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Scale factors applied to pixel coordinates in RenderRI; the default of 2 puts the
            // spiral centre in the middle of the image when Offset is (0,0).
            props.Add(new DoubleProperty(PropertyNames.XFact, 2, 0.01, 20.00));
            props.Add(new DoubleProperty(PropertyNames.YFact, 2, 0.01, 20.00));
            props.Add(new DoubleProperty(PropertyNames.AngleR, 0, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.AngleG, 90, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.AngleB, 180, -180, 180));
            // Each component ranges from -2 to 2 and moves the centre by whole image widths or
            // heights, as computed in RenderRI.
            props.Add(new DoubleVectorProperty(PropertyNames.Offset, Pair.Create(0.0, 0.0), Pair.Create(-2.0, -2.0), Pair.Create(2.0, 2.0)));
            props.Add(new BooleanProperty(PropertyNames.ChoiceR, false));
            props.Add(new BooleanProperty(PropertyNames.ChoiceG, false));
            props.Add(new BooleanProperty(PropertyNames.ChoiceB, false));
            // Base level for each channel: its wave swings between 1 and 2*level-1 before
            // clamping, so 128 spans 1..255.
            props.Add(new Int32Property(PropertyNames.LevelR, 128, 1, 255));
            props.Add(new Int32Property(PropertyNames.LevelG, 128, 1, 255));
            props.Add(new Int32Property(PropertyNames.LevelB, 128, 1, 255));

            // Divisor for the radius in Func; a negative value flips the radial direction of the
            // bands, and 0 leaves the radius undivided.
            props.Add(new DoubleProperty(PropertyNames.Ratio, 100, -500, 500));
            // Mapped in Func to a threshold from 0.5 (at 0) up to 1.0 (at 100).
            props.Add(new DoubleProperty(PropertyNames.LinesLev, 0, 0, 100));
            props.Add(new BooleanProperty(PropertyNames.Lines, true));

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Builds the default controls, then sets language-dependent captions and the control types
        /// they need.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            ImageResource image = ImageResource.FromImage(RainbowTwistFx.OffsetImage);

            if (UICultureEnglishName == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.XFact, ControlInfoPropertyNames.DisplayName, "Facteur X");
                configUI.SetPropertyControlValue(PropertyNames.YFact, ControlInfoPropertyNames.DisplayName, "Facteur Y");

                configUI.SetPropertyControlValue(PropertyNames.AngleR, ControlInfoPropertyNames.DisplayName, "Angles:Rouge");
                configUI.SetPropertyControlValue(PropertyNames.AngleG, ControlInfoPropertyNames.DisplayName, "Angles:Vert");
                configUI.SetPropertyControlValue(PropertyNames.AngleB, ControlInfoPropertyNames.DisplayName, "Angles:Bleu");

                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Décallage du centre X,Y");

                configUI.SetPropertyControlValue(PropertyNames.ChoiceR, ControlInfoPropertyNames.DisplayName, "Inverser la rotation pour...");
                configUI.SetPropertyControlValue(PropertyNames.ChoiceR, ControlInfoPropertyNames.Description, "...ROUGE");
                configUI.SetPropertyControlValue(PropertyNames.ChoiceG, ControlInfoPropertyNames.Description, "...VERT");
                configUI.SetPropertyControlValue(PropertyNames.ChoiceB, ControlInfoPropertyNames.Description, "...BLEU");
                configUI.SetPropertyControlValue(PropertyNames.LevelR, ControlInfoPropertyNames.DisplayName, "Valeur de ROUGE");
                configUI.SetPropertyControlValue(PropertyNames.LevelG, ControlInfoPropertyNames.DisplayName, "Valeur de VERT");
                configUI.SetPropertyControlValue(PropertyNames.LevelB, ControlInfoPropertyNames.DisplayName, "Valeur de BLEU");

                configUI.SetPropertyControlValue(PropertyNames.Lines, ControlInfoPropertyNames.Description, "Lignes d'arrière-plan : ON:normales, OFF:transparentes");
                configUI.SetPropertyControlValue(PropertyNames.Ratio, ControlInfoPropertyNames.DisplayName, "Ratio");
                configUI.SetPropertyControlValue(PropertyNames.LinesLev, ControlInfoPropertyNames.DisplayName, "Niveau de limite pour les lignes");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.XFact, ControlInfoPropertyNames.DisplayName, "X factor");
                configUI.SetPropertyControlValue(PropertyNames.YFact, ControlInfoPropertyNames.DisplayName, "Y factor");

                configUI.SetPropertyControlValue(PropertyNames.AngleR, ControlInfoPropertyNames.DisplayName, "Angles:Red");
                configUI.SetPropertyControlValue(PropertyNames.AngleG, ControlInfoPropertyNames.DisplayName, "Angles:Green");
                configUI.SetPropertyControlValue(PropertyNames.AngleB, ControlInfoPropertyNames.DisplayName, "Angles:Blue");

                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "X,Y Offset of the center");

                configUI.SetPropertyControlValue(PropertyNames.ChoiceR, ControlInfoPropertyNames.DisplayName, "Reverse the rotation for...");
                configUI.SetPropertyControlValue(PropertyNames.ChoiceR, ControlInfoPropertyNames.Description, "ON:yes, OFF:no (RED)");
                configUI.SetPropertyControlValue(PropertyNames.ChoiceG, ControlInfoPropertyNames.Description, "ON:yes, OFF:no (GREEN)");
                configUI.SetPropertyControlValue(PropertyNames.ChoiceB, ControlInfoPropertyNames.Description, "ON:yes, OFF:no (BLUE)");
                configUI.SetPropertyControlValue(PropertyNames.LevelR, ControlInfoPropertyNames.DisplayName, "Amount of RED");
                configUI.SetPropertyControlValue(PropertyNames.LevelG, ControlInfoPropertyNames.DisplayName, "Amount of GREEN");
                configUI.SetPropertyControlValue(PropertyNames.LevelB, ControlInfoPropertyNames.DisplayName, "Amount of BLUE");

                configUI.SetPropertyControlValue(PropertyNames.Lines, ControlInfoPropertyNames.Description, "Lines'background : ON:normal, OFF:transparent");
                configUI.SetPropertyControlValue(PropertyNames.Ratio, ControlInfoPropertyNames.DisplayName, "Ratio");
                configUI.SetPropertyControlValue(PropertyNames.LinesLev, ControlInfoPropertyNames.DisplayName, "Limit level for the lines");
            }
            // Shows the bundled offset picture behind the Offset vector control.
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.StaticImageUnderlay, image);

            // With empty captions, the ChoiceG, ChoiceB and Lines checkboxes show only their
            // descriptions, so the three reverse choices read as one group under ChoiceR's
            // caption.
            configUI.SetPropertyControlValue(PropertyNames.ChoiceG, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.ChoiceB, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Lines, ControlInfoPropertyNames.DisplayName, String.Empty);

            // The angle choosers give values in degrees; OnSetRenderInfo converts them to radians.
            configUI.SetPropertyControlType(PropertyNames.AngleR, PropertyControlType.AngleChooser);
            configUI.SetPropertyControlType(PropertyNames.AngleG, PropertyControlType.AngleChooser);
            configUI.SetPropertyControlType(PropertyNames.AngleB, PropertyControlType.AngleChooser);
            return configUI;
        }

        /// <summary>
        /// Render settings cached from the last token; written only in OnSetRenderInfo and read by
        /// RenderRI and Func.
        /// </summary>
        double vX;
        double vY;
        double vK;
        double vAR;
        double vAG;
        double vAB;
        double vL;
        int vR;
        int vG;
        int vB;
        /// <summary>
        /// Reverse flags stored as 0 or 1; Func checks them against 0 to choose r + t or r - t.
        /// </summary>
        int vfR;
        int vfG;
        int vfB;
        Pair<double, double> offset;
        bool lines;

        /// <summary>
        /// Copies every property into the fields once per settings change, so rendering reads plain
        /// fields instead of the token for each pixel.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            vX = newToken.GetProperty<DoubleProperty>(PropertyNames.XFact).Value;
            vY = newToken.GetProperty<DoubleProperty>(PropertyNames.YFact).Value;

            // Degrees to radians, because Func adds these phases directly inside Math.Sin.
            vAR = newToken.GetProperty<DoubleProperty>(PropertyNames.AngleR).Value * (Math.PI / 180.0);
            vAG = newToken.GetProperty<DoubleProperty>(PropertyNames.AngleG).Value * (Math.PI / 180.0);
            vAB = newToken.GetProperty<DoubleProperty>(PropertyNames.AngleB).Value * (Math.PI / 180.0);

            vR = newToken.GetProperty<Int32Property>(PropertyNames.LevelR).Value;
            vG = newToken.GetProperty<Int32Property>(PropertyNames.LevelG).Value;
            vB = newToken.GetProperty<Int32Property>(PropertyNames.LevelB).Value;

            vfR = 0;
            if (newToken.GetProperty<BooleanProperty>(PropertyNames.ChoiceR).Value)
                vfR = 1;
           
            vfG = 0;
            if (newToken.GetProperty<BooleanProperty>(PropertyNames.ChoiceG).Value)
                vfG = 1;

            vfB = 0;
            if (newToken.GetProperty<BooleanProperty>(PropertyNames.ChoiceB).Value)
                vfB = 1;

            vK = newToken.GetProperty<DoubleProperty>(PropertyNames.Ratio).Value;
            vL = newToken.GetProperty<DoubleProperty>(PropertyNames.LinesLev).Value;
            lines = newToken.GetProperty<BooleanProperty>(PropertyNames.Lines).Value;
            offset = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Offset).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Renders only the rectangles from startIndex to startIndex + length - 1; other indices of
        /// rois are left for other calls.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                RenderRI(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Maps a radius r and angle t to one pixel. For each channel, when the sine's magnitude
        /// falls outside the band set by LinesLev, the channel takes the wave value; otherwise it
        /// keeps its base level and, if Lines is off, lowers alpha.
        /// </summary>
        private ColorBgra Func(double r, double t)
        {
            // Skipping the division at zero avoids an infinite radius. With vK 100, r 314.16
            // becomes about 3.14 radians, so one wave repeats every 628 scaled units.
            if (vK != 0)
                r = r / vK;

            int x;
            int rCop;   //Cop = Color of pixel
            int gCop;
            int bCop;
            int greyCop;
            int level;
            double sinus;
            bool supLev;
            double limLev;

            // Base levels used for any channel whose sine falls inside the line band; alpha starts
            // fully opaque.
            rCop = vR;
            gCop = vG;
            bCop = vB;
            greyCop = 255;

            // With LinesLev 0..100 this is 0.5..1.0, so the test below is always reached.
            limLev = (vL / 200.0) + 0.5;

            //Red pixel
            sinus = 0;
            if (vfR == 0)
                sinus = Math.Sin(r + t + vAR);
            else
                sinus = Math.Sin(r - t + vAR);

            // With vR 128, a sine of 1 gives 255 and -1 gives 1; with vR 255 the peak is 509,
            // which ClampToByte cuts to 255.
            level = (int)(vR + (vR - 1) * sinus);

            supLev = true;
            if (limLev > 0)
            {
                supLev = false;
                // At limLev 0.75 the wave value is used when |sin| is above 0.75 or below 0.25,
                // and the band between keeps the base level; at 0.5 only |sin| exactly 0.5 is in
                // the band; at 1.0 every value is.
                if (Math.Abs(sinus) > limLev || 1 - Math.Abs(sinus) > limLev)
                    supLev = true;
            }

            x = Int32Util.ClampToByte(level);
            if (supLev)
            {
                rCop = x;
            }
            else
            {
                // Each channel in the band can take at most 85 (255/3 rounded) from alpha, so
                // three channels bring it to 0 at the lowest.
                if (lines == false)
                    greyCop = greyCop - (int)((x / 3.0) + 0.5);
            }

            //Green pixel
            sinus = 0;
            if (vfG == 0)
                sinus = Math.Sin(r + t + vAG);
            else
                sinus = Math.Sin(r - t + vAG);

            level = (int)(vG + (vG - 1) * sinus);

            supLev = true;
            if (limLev > 0)
            {
                supLev = false;
                if (Math.Abs(sinus) > limLev || 1 - Math.Abs(sinus) > limLev)
                    supLev = true;
            }

            x = Int32Util.ClampToByte(level);
            if (supLev)
            {
                gCop = x;
            }
            else
            {
                if (lines == false)
                    greyCop = greyCop - (int)((x / 3.0) + 0.5);
            }

            //Blue pixel
            sinus = 0;
            if (vfB == 0)
                sinus = Math.Sin(r + t + vAB);
            else
                sinus = Math.Sin(r - t + vAB);

            level = (int)(vB + (vB - 1) * sinus);

            supLev = true;
            if (limLev > 0)
            {
                supLev = false;
                if (Math.Abs(sinus) > limLev || 1 - Math.Abs(sinus) > limLev)
                    supLev = true;
            }

            x = Int32Util.ClampToByte(level);
            if (supLev)
            {
                bCop = x;
            }
            else
            {
                if (lines == false)
                    greyCop = greyCop - (int)((x / 3.0) + 0.5);
            }

            //Alpha
            if (greyCop < 0)
            {
                // Keeps alpha non-negative before the byte cast.
                greyCop = 0;
            }

            // Every value here is in 0..255: base levels come from the 1..255 setting and wave
            // levels are clamped.
            return ColorBgra.FromBgra((byte)bCop, (byte)gCop, (byte)rCop, (byte)greyCop);
        }

        /// <summary>
        /// Derives radius and angle from scaled coordinates relative to the centre; the source
        /// surface's pixels are not read.
        /// </summary>
        void RenderRI(Surface dst, Surface src, Rectangle rect)
        {
            // The centre is in scaled units: Width 800 with offset 0 gives cX 800, which with vX 2
            // matches pixel x 400; offset -1 moves it to pixel 0.
            double cX = (offset.First + 1) * (dst.Width);
            double cY = (offset.Second + 1) * (dst.Height);

            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    double dx = vX * x - cX;
                    double dy = vY * y - cY;
                    double r = Math.Sqrt(dx * dx + dy * dy);
                    // Atan2 gives the angle in -π..π, so the sine has a seam along the negative x
                    // axis from the centre wherever r/vK plus the phase does not line up there.
                    double t = Math.Atan2(dy, dx);

                    // Each destination pixel is written exactly once per rectangle, with no
                    // blending against its previous value.
                    dst[x, y] = Func(r, t);
                }
            }
        }
        #endregion
    }
}
