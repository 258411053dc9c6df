/*
 * Exercises EnumExtensions with a flags enum through GetValues and both constructor forms, keeping
 * the results only in locals.
 */
using System;

namespace X.CommLib.Miscellaneous
{
    class EnumExtensionsTester
    {
        [Flags]
        enum TestNum
        {
            /// <summary>
            /// Each member is a distinct power of two, so Aaa|Bbb|Ccc is the single combined value
            /// 7.
            /// </summary>
            Aaa = 1,
            Bbb = 2,
            Ccc = 4,
            Ddd = 8,
            Eee = 0x10,
            Fff = 0x20
        }

        private void Test()
        {
            // @formatter:off
            var obj1 = EnumExtensions<TestNum>.GetValues();
            var obj2 = new EnumExtensions<TestNum>(obj1);
            var obj3 = new  EnumExtensions<TestNum>(TestNum.Aaa|TestNum.Bbb|TestNum.Ccc);
            // @formatter:on
        }
    }
}
