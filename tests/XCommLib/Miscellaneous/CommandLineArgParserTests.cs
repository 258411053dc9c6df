using X.CommLib.Miscellaneous;
using Xunit;

namespace Tests.XCommLib.Miscellaneous
{
    public class CommandLineArgParserTests
    {
        [Fact]
        public void ArgumentsSurviveTheRoundTripThroughSplitArgs()
        {
            // The first argument is the app path even though it starts with "/".
            var parser = new CommandLineArgParser(new[] { "/opt/app.exe", "-name:x", "-count:3" });
            // A trailing backslash before the closing quote and embedded quotes must both come
            // back unchanged after quoting and splitting.
            parser.AddArg("dir", @"C:\a b\");
            parser.AddArg("path", @"C:\x\");
            parser.AddArg("say", "a \"quoted\" word");

            string[] split = CommandLineArgParser.SplitArgs(parser.ArgString);
            var again = new CommandLineArgParser(split);

            Assert.Equal("/opt/app.exe", again.AppPath);
            Assert.Equal("x", again["name"]);
            // Keys ignore case, and GetValue converts the text to int.
            Assert.Equal(3, again.GetValue<int>("COUNT"));
            Assert.Equal(@"C:\a b\", again["dir"]);
            Assert.Equal(@"C:\x\", again["path"]);
            Assert.Equal("a \"quoted\" word", again["say"]);
        }

        [Fact]
        public void AppPathIsNotParsedAsAnArgument()
        {
            var parser = new CommandLineArgParser(new[] { @"C:\app.exe", "-name:x" });

            Assert.Equal(@"C:\app.exe", parser.AppPath);
            // The drive letter in the app path must not become key "C".
            Assert.Null(parser["C"]);
            // Args keeps every raw argument, the app path included.
            Assert.Equal(new[] { @"C:\app.exe", "-name:x" }, parser.Args);
        }
    }
}
