/*
 * Declares an empty PandocHelper class in the Pandocs namespace.
 */
using X.CommLib.Miscellaneous;
using X.CommLib.Properties;
using X.CommLib.Logs;
using X.CommLib.IO;

namespace X.CommLib.Pandocs
{
    public class PandocHelper
    {
    }
}
