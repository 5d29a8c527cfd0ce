namespace Miteren.Event
{
    /// <summary>
    /// One key event from KeyBoardManager's low-level hook.
    /// </summary>
    public class KeyBoardHookEventArgs : EventArgs
    {
        public uint ScanCode { get; }
        public bool IsDown { get; }

        public KeyBoardHookEventArgs(uint scanCode, bool isDown)
        {
            ScanCode = scanCode;
            IsDown = isDown;
        }
    }
}
