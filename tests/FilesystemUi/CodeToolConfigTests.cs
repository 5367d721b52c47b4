using com.ibm.team.filesystem.ui.codetools;
using Xunit;

namespace Tests.FilesystemUi
{
    // The settings of a code tool that a deliver runs, as its configuration XML gives them.
    public class CodeToolConfigTests
    {
        [Fact]
        public void AGenericToolReadsItsSettingsFromTheRootElementAfterAnXmlDeclaration()
        {
            GenericConfigData config = new GenericConfigData(false, "<?xml version=\"1.0\"?><tool name=\"Lint\" home=\"C:\\Lint\" command=\"lint.exe\"/>");
            Assert.Equal("Lint", config.ToolName);
            Assert.Equal("C:\\Lint", config.ToolHome);
            Assert.Equal("lint.exe", config.Command);
        }
    }
}
