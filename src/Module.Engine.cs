/// <summary>
/// The terminal engine: state setup, output parsing, modes, screen text, history and keys.
/// </summary>
internal partial class Module
{
    public static unsafe ushort* TerminalClassName => throw new System.NotImplementedException("issue: The Vt control");
    public static unsafe HINSTANCE__* ModuleInstance => throw new System.NotImplementedException("issue: The Vt control");
    public static unsafe void ProcessText(TerminalState* state, byte* data, uint length) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ProcessText(TerminalState* state, ushort* data, uint length) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void PrepareOutput(TerminalState* state) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ClearSelection(TerminalState* state) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void UpdateCaret(TerminalState* state) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void SetScreenGeometry(TerminalState* state, int firstLine, int lastRow, int lastColumn) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe uint GetOption(TerminalState* state, int option) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe int SetOption(TerminalState* state, int option, uint value) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReadText(TerminalState* state, void* buffer, uint* length) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReadWideText(TerminalState* state, ushort* buffer, uint* length) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReadTextWithFlag(TerminalState* state, void* buffer, uint* length, int flag) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReadWideTextWithFlag(TerminalState* state, ushort* buffer, uint* length, int flag) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReadTextRange(TerminalState* state, sbyte* buffer, uint* length, uint* selected) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReadWideTextRange(TerminalState* state, ushort* buffer, uint* length, uint* selected) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void HandleVerticalScroll(TerminalState* state, uint command, int unused) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe int HandleKey(TerminalState* state, uint keyCode, int flags) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReleaseState(TerminalState* state) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ReleaseUnmanaged(CUnmanagedPowerVt* control) => throw new System.NotImplementedException("issue: Terminal engine");
    public static unsafe void ApplyDisplaySetting(TerminalState* state, int setting) => throw new System.NotImplementedException("issue: The Vt control");
    public static unsafe int GetFontCellWidth(TerminalState* state, void* font) => throw new System.NotImplementedException("issue: The Vt control");
    public static unsafe int GetFontCellHeight(TerminalState* state, void* font) => throw new System.NotImplementedException("issue: The Vt control");
}
