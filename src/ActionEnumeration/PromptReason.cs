namespace ActionEnumeration
{
    /// <summary>Why the window asks to save or discard the changes of the open case file.</summary>
    public enum PromptReason
    {
        CloseServerFile,
        CreateNewFile,
        ExitApplication,
        OpenAnotherFile,
        OpenTestFile,
    }
}
