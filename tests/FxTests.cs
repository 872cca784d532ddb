/*
 * Tests RainbowTwistFx through Host. It checks single pixels on the 20×20 picture for the defaults
 * and for Name=Value settings, including alpha changes from the line settings. It also checks the
 * dialog's labels, descriptions, angle controls and Offset underlay in two languages, restoring
 * the static language setting in finally.
 */
using System.Drawing;
using PaintDotNet;
using PaintDotNet.IndirectUI;
using RainbowTwistEffect;
using RainbowTwistHost;
using Xunit;
using Names = RainbowTwistEffect.RainbowTwistFx.PropertyNames;

namespace RainbowTwist.Tests
{
    public class FxTests
    {
        // On 20×20 with the defaults dx = 2x - 20 and dy = 2y - 20, so the centre is (10, 10), and
        // each channel is (int)(128 + 127 sin(r / 100 ± t + angle)) with angles 0, π/2 and π.
        [Theory]
        [InlineData(10, 10, 128, 255, 128, 255)] // r = 0, t = 0
        [InlineData(10, 11, 1, 125, 254, 255)] // r = 2, t = π/2: 128 + 127 cos 0.02, 128 - 127 sin 0.02, 128 - 127 cos 0.02
        [InlineData(10, 11, 1, 125, 1, 255, "ChoiceR=true")] // red only: sin(0.02 - π/2) = -cos 0.02
        [InlineData(10, 11, 180, 12, 75, 255, "Ratio=0")] // r unscaled: 128 + 127 cos 2, 128 - 127 sin 2, 128 - 127 cos 2
        [InlineData(10, 10, 128, 128, 128, 84, "Lines=false", "LinesLev=100")] // no channel kept: 255 - 43 - 85 - 43
        [InlineData(12, 11, 128, 238, 128, 170, "Lines=false", "LinesLev=50")] // r + t = 0.508: only |sin| = 0.87 beats 0.75; 255 - 63 - 22
        public void Render(int x, int y, int b, int g, int r, int a, params string[] settings)
        {
            // For (12, 11), dx = 4 and dy = 2, so r = √20 ≈ 4.47, r / 100 ≈ 0.045 and t =
            // atan(2/4) ≈ 0.464, which sum to the 0.508 in the comment above. For (10, 11), dx = 0
            // and dy = 2, so r = 2.
            Surface dst = Picture.Render(Host.Load("RainbowTwistFx"), null, settings);
            // Unlike in ClassicTests, alpha is part of what varies, through Lines and LinesLev.
            Assert.Equal(new[] { b, g, r, a }, Picture.Bgra(dst[x, y]));
        }

        [Theory]
        [InlineData("English", "X factor", "ON:yes, OFF:no (GREEN)")]
        [InlineData("French", "Facteur X", "...VERT")]
        public void Dialog(string language, string xFactor, string green)
        {
            string saved = RainbowTwistFx.UICultureEnglishName;
            RainbowTwistFx.UICultureEnglishName = language;
            try
            {
                var effect = Host.Load("RainbowTwistFx");
                // A null selection is used here because the Offset underlay is expected at the
                // embedded picture's size, not the selection's.
                ControlInfo ui = effect.CreateConfigUI(Host.Open(effect, Picture.Source(), null));
                Assert.Equal(xFactor, ui.FindControlForPropertyName(Names.XFact).ControlValues[ControlInfoPropertyNames.DisplayName]);
                Assert.Equal(green, ui.FindControlForPropertyName(Names.ChoiceG).ControlValues[ControlInfoPropertyNames.Description]);
                var underlay = (ImageResource)ui.FindControlForPropertyName(Names.Offset).ControlValues[ControlInfoPropertyNames.StaticImageUnderlay];
                Assert.Equal(RainbowTwist.Resource.Offset.Size, underlay.Image.Size);
                // Only these three angle properties are expected to use the angle chooser.
                foreach (Names angle in new[] { Names.AngleR, Names.AngleG, Names.AngleB })
                    Assert.Equal(PropertyControlType.AngleChooser, ui.FindControlForPropertyName(angle).ControlType);
                // The stub's default display name is the property name, so the empty name expected
                // here has to be set by the effect.
                foreach (Names grouped in new[] { Names.ChoiceG, Names.ChoiceB, Names.Lines })
                    Assert.Equal("", ui.FindControlForPropertyName(grouped).ControlValues[ControlInfoPropertyNames.DisplayName]);
            }
            finally
            {
                RainbowTwistFx.UICultureEnglishName = saved;
            }
        }
    }
}
