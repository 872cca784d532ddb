/*
 * Tests RainbowTwistEffectPlugin through Host. The render tests load the effect, pass Name=Value
 * settings and compare single BGRA pixels with values worked by hand in the comments. The dialog
 * and plugin-browser tests switch a static language setting or CurrentUICulture and restore it in
 * finally, so other tests see the previous value even after a failed assertion.
 */
using System;
using System.Drawing;
using System.Globalization;
using PaintDotNet;
using PaintDotNet.IndirectUI;
using RainbowTwistEffect;
using RainbowTwistHost;
using Xunit;
using Names = RainbowTwistEffect.RainbowTwistEffectPlugin.PropertyNames;

namespace RainbowTwist.Tests
{
    public class ClassicTests
    {
        // On a 20×20 selection with the defaults the centre is (10, 10), where r = 0 and t = 0.
        [Theory]
        [InlineData("Amount5Option1", 10, 128, 255, 128)] // 128 + 128 sin 0; sin π/2 gives 256, clamped; sin π
        [InlineData("Amount5Option4", 10, 170, 170, 170)] // (128 + 256 + 128) / 3
        [InlineData("Amount5Option2", 11, 134, 0, 134)] // r = 1/20: 128 + 128 tan 0.05 = 134.4; 128 - 128 cot 0.05 < 0; tan(π + 0.05)
        [InlineData("Amount5Option3", 11, 134, 255, 0)] // tan 0.05; 128 + 128 cos 0.05 = 255.8; 128 - 128 cos 0.05 = 0.2
        public void ColourModesAtAndBesideTheCentre(string mode, int x, int b, int g, int r)
        {
            // The colour mode is given by its enum name, which Host.Apply matches through
            // ToString. A null selection covers the whole picture.
            Surface dst = Picture.Render(Host.Load("RainbowTwistEffectPlugin"), null, "Amount5=" + mode);
            // The expected pixel is listed as B, G, R, A, with full alpha.
            Assert.Equal(new[] { b, g, r, 255 }, Picture.Bgra(dst[x, 10]));
        }

        [Fact]
        public void OriginMovesTheCentreOfTheSelectionAndOutsideIsLeftAlone()
        {
            // Selection x 2..13, y 4..11, centre (8, 8), moved by half its size times Origin:
            // nx = (int)(-0.5 * 12 / 2 + x - 6) - 2 = x - 11, ny = (int)(0.5 * 8 / 2 + y - 4) - 4 = y - 6.
            Surface dst = Picture.Render(Host.Load("RainbowTwistEffectPlugin"), new Rectangle(2, 4, 12, 8), "Amount4=0.5,-0.5");
            // At (11, 6) nx = 11 - 11 = 0 and ny = 6 - 6 = 0, so this is the moved centre. It has
            // the same colour as the Option1 centre in the test above.
            Assert.Equal(new[] { 128, 255, 128, 255 }, Picture.Bgra(dst[11, 6]));
            // Column 1 lies just left of the selection, which starts at x 2, so it must still hold
            // the fill from Host.Render's copy.
            Assert.Equal(Picture.Bgra(Picture.Fill), Picture.Bgra(dst[1, 4]));
        }

        [Fact]
        public void ZeroRadiusLeavesTheDistanceUnscaled()
        {
            // r = 1, t = 0: 128 + 128 sin 1 = 235.7, 128 + 128 cos 1 = 197.2, 128 - 128 sin 1 = 20.3.
            Surface dst = Picture.Render(Host.Load("RainbowTwistEffectPlugin"), null, "Amount3=0");
            // (11, 10) is one pixel right of the centre. With radius 0 the distance stays 1
            // instead of the 1/20 in the Option2 case. Truncation gives 235, 197 and 20.
            Assert.Equal(new[] { 235, 197, 20, 255 }, Picture.Bgra(dst[11, 10]));
        }

        [Fact]
        public void CancelLeavesTheDestinationAsItWas()
        {
            var effect = Host.Load("RainbowTwistEffectPlugin");
            // The flag is set before rendering, and the stub never clears it. The test expects the
            // centre to keep the copied fill.
            effect.SignalCancelRequest();
            Surface dst = Picture.Render(effect, null);
            Assert.Equal(Picture.Bgra(Picture.Fill), Picture.Bgra(dst[10, 10]));
        }

        [Theory]
        [InlineData("English", "Brightness", "Color mode", "Sweet Candy")]
        [InlineData("French", "Luminosité", "Mode de couleur", "Bonbon acidulé")]
        [InlineData("Russian", "Яркость", "Цветовой режим", "Леденец")]
        public void DialogFollowsTheLanguage(string language, string brightness, string colourMode, string sweetCandy)
        {
            string saved = RainbowTwistEffectPlugin.UICultureEnglishName;
            // Restored in finally, because this static setting outlives the test.
            RainbowTwistEffectPlugin.UICultureEnglishName = language;
            try
            {
                var effect = Host.Load("RainbowTwistEffectPlugin");
                // The 12×8 selection given here is the size expected of the Origin underlay at
                // 832.
                ControlInfo ui = effect.CreateConfigUI(Host.Open(effect, Picture.Source(), new Rectangle(2, 4, 12, 8)));
                Assert.Equal(brightness, ui.FindControlForPropertyName(Names.Amount1).ControlValues[ControlInfoPropertyNames.DisplayName]);
                PropertyControlInfo mode = ui.FindControlForPropertyName(Names.Amount5);
                Assert.Equal(colourMode, mode.ControlValues[ControlInfoPropertyNames.DisplayName]);
                // Display names of choices are keyed by the enum value, not its text.
                Assert.Equal(sweetCandy, mode.ValueDisplayNames[RainbowTwistEffectPlugin.Amount5Options.Amount5Option3]);
                var underlay = (ImageResource)ui.FindControlForPropertyName(Names.Amount4).ControlValues[ControlInfoPropertyNames.StaticImageUnderlay];
                Assert.Equal(new Size(12, 8), underlay.Image.Size);
            }
            finally
            {
                RainbowTwistEffectPlugin.UICultureEnglishName = saved;
            }
        }

        [Fact]
        public void WindowCarriesNameVersionDescriptionAndCopyright()
        {
            // No Open is done here, so the window properties need no environment parameters.
            var window = Host.Load("RainbowTwistEffectPlugin").CreateConfigUIWindowProperties();
            Assert.Equal("Rainbow Twist", window[ControlInfoPropertyNames.WindowTitle].Value);
            Assert.Equal(WindowHelpContentType.PlainText, window[ControlInfoPropertyNames.WindowHelpContentType].Value);
            Assert.Equal("Rainbow Twist V1.0.0.0\n\nUse formulas with sinusoid curves to mix in rainbow twist the three channels of colors.\n\n"
                + "Copyright ©2017 by MelraRio\nAll rights reserved.", window[ControlInfoPropertyNames.WindowHelpContent].Value);
        }

        [Theory]
        [InlineData("fr", "texture|sinus|trigonométrie|tourbillon|spirale|couleur", "Utilise des formules")]
        [InlineData("ru", "ru|Радужная спираль|rainbow|twist|spiral|texture|colorful", "Use formulas")]
        [InlineData("fr-FR", "rainbow|twist|spiral|texture|colorful", "Use formulas")]
        public void PluginBrowserTextFollowsTheCulture(string culture, string keywords, string description)
        {
            CultureInfo saved = CultureInfo.CurrentUICulture;
            // The culture is set before each new PluginSupportInfo is created, and the support
            // info is created twice on purpose. The test expects fr-FR to get the English text
            // rather than the French text of fr.
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Assert.Equal(keywords, new PluginSupportInfo().plugin_browser_Keywords);
                Assert.StartsWith(description, new PluginSupportInfo().plugin_browser_Description);
            }
            finally
            {
                CultureInfo.CurrentUICulture = saved;
            }
        }
    }
}
