namespace Imagine.Automation
{
    /// <summary>
    /// Test-type flags that activity tests look for in IAutomation.TestType. They use the bits
    /// above the ones TestTypes names, so none of them is set unless a run asks for it.
    /// </summary>
    public static class TestType
    {
        public const TestTypes Script = TestTypes.Script;
        public const TestTypes ReadScriptFile = (TestTypes)(1 << 7);
        public const TestTypes Verify = (TestTypes)(1 << 8);
        public const TestTypes GuiOnly = (TestTypes)(1 << 9);
        public const TestTypes Family = (TestTypes)(1 << 10);
        public const TestTypes Experimental = (TestTypes)(1 << 11);
        public const TestTypes Static = (TestTypes)(1 << 12);
        public const TestTypes Architecture = (TestTypes)(1 << 13);
        public const TestTypes Video = (TestTypes)(1 << 14);
    }
}
