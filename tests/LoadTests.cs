/*
 * Checks, through the example host, that both effect names load as "Rainbow Twist" with an image
 * under the Texture submenu, and that the plugin class's support attribute yields the expected
 * info.
 */
using System;
using PaintDotNet;
using RainbowTwistEffect;
using RainbowTwistHost;
using Xunit;

namespace RainbowTwist.Tests
{
    public class LoadTests
    {
        [Theory]
        [InlineData("RainbowTwistEffectPlugin")]
        [InlineData("RainbowTwistFx")]
        public void HostListsEachEffectUnderTexture(string name)
        {
            // Runs once per InlineData name, so both names must resolve through Host.Load.
            var effect = Host.Load(name);
            Assert.Equal("Rainbow Twist", effect.Name);
            Assert.NotNull(effect.Image);
            Assert.Equal("Texture", effect.SubMenuName);
        }

        [Fact]
        public void SupportInfoComesFromTheAssembly()
        {
            var attribute = (PluginSupportInfoAttribute)Attribute.GetCustomAttribute(typeof(RainbowTwistEffectPlugin), typeof(PluginSupportInfoAttribute));
            // The attribute holds a type rather than an instance, so one is created to read its
            // values.
            var info = (IPluginSupportInfo)Activator.CreateInstance(attribute.Type);
            Assert.Equal("MelraRio", info.Author);
            Assert.Equal("Copyright ©2017 by MelraRio\nAll rights reserved.", info.Copyright);
            Assert.Equal("Rainbow Twist", info.DisplayName);
            Assert.Equal(new Version(1, 0, 0, 0), info.Version);
        }
    }
}
