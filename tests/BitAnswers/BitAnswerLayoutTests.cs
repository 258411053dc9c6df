using System.Runtime.InteropServices;
using X.CommLib.SoldaLia.BitAnswers;
using Xunit;

namespace Tests.BitAnswers
{
    public class BitAnswerLayoutTests
    {
        [Fact]
        public void NativeNumbersAndLayoutMatchTheLibrary()
        {
            // These values and offsets must match the native library, or marshalled calls read the
            // wrong fields.
            Assert.Equal(5, (int)FeatureType.BIT_FEATURE_READ_WRITE);
            Assert.Equal(8, (int)LoginMode.Usb);
            Assert.Equal(782, (int)SessionType.BIT_NEXT_CONNECT_DATE);
            Assert.Equal(6, (int)Marshal.OffsetOf(typeof(BitDateTime), "year"));
            // From featureName to the struct's end spans exactly 128 bytes.
            Assert.Equal(128, Marshal.SizeOf(typeof(FeatureInfo)) - (int)Marshal.OffsetOf(typeof(FeatureInfo), "featureName"));
        }
    }
}
