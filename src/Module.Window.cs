/// <summary>
/// The terminal window's procedure, its painting, and the printer that auto print and the
/// printer controller write to.
/// </summary>
internal partial class Module
{
    /// <summary>
    /// Maps each terminal window handle to its state pointer. Entries are added on WM_CREATE and
    /// removed on WM_DESTROY, and any message for a window not in the map returns 0 untouched.
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<int, int> windowStates = new System.Collections.Generic.Dictionary<int, int>();
    /// <summary>
    /// Holding the delegate in a static field keeps it from being collected while the window class
    /// still calls through its function pointer.
    /// </summary>
    static readonly NativeStandIn.WindowProcedure windowProcedure = TerminalWindowProcedure;
    static unsafe ushort* className;

    public static unsafe HINSTANCE__* ModuleInstance
    {
        // Always null, so the class is registered with a null instance handle.
        get { return null; }
    }

    /// <summary>
    /// The class of the terminal window, registered on first use.
    /// </summary>
    public static unsafe ushort* TerminalClassName
    {
        get
        {
            // Registered lazily on the first call; every later call returns the same unmanaged
            // name buffer.
            if (className == null)
            {
                const string name = "VtTerminal";
                // The UTF-16 name with one more unit after it: (10 + 1) * 2 = 22 bytes for
                // "VtTerminal".
                ushort* text = (ushort*)GlobalAllocNative((uint)(name.Length + 1) * 2);
                for (int i = 0; i < name.Length; i++)
                {
                    text[i] = name[i];
                }
                tagWNDCLASSW windowClass = default(tagWNDCLASSW);
                windowClass.lpfnWndProc = (void*)System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(windowProcedure);
                windowClass.hInstance = ModuleInstance;
                windowClass.lpszClassName = text;
                RegisterClassWNative(&windowClass);
                className = text;
            }
            return className;
        }
    }

    static unsafe int TerminalWindowProcedure(int window, uint message, uint wParam, int lParam)
    {
        int found;
        if (message == 1)
        {
            // WM_CREATE: the creation block's first field is the state.
            TerminalState* created = (TerminalState*)(*((int*)lParam));
            *Field(created, 7204) = window;
            // The state records its window at offset 7204 and the map records the state, so later
            // messages can find each from the other.
            windowStates[window] = (int)created;
            SetTimerNative((WindowHandle*)window, 500);
            SetScrollRange(created);
            return 0;
        }
        // Messages before WM_CREATE or after WM_DESTROY are not processed.
        if (!windowStates.TryGetValue(window, out found))
        {
            return 0;
        }
        TerminalState* state = (TerminalState*)found;
        WindowHandle* handle = (WindowHandle*)window;
        switch (message)
        {
            case 2:
                windowStates.Remove(window);
                // Offset 7204 is cleared only if it still names this window, so a different window
                // recorded there is kept.
                if (*Field(state, 7204) == window)
                {
                    *Field(state, 7204) = 0;
                }
                break;
            case 15:
                PaintTerminal(state, handle);
                break;
            case 0x100:
            case 0x104:
                uint key = wParam;
                // A negative GetKeyState means the key is down, giving Shift as 1, Ctrl as 2 and
                // Alt as 4; Ctrl+Shift makes 3. Bit 30 of lParam marks an auto-repeated key-down.
                // Key and modifiers go by pointer, so the dispatch may change them, and a key of 0
                // counts as handled.
                uint modifiers = (GetKeyStateNative(16) < 0 ? 1u : 0u) | (GetKeyStateNative(17) < 0 ? 2u : 0u) | (GetKeyStateNative(18) < 0 ? 4u : 0u);
                DispatchKeyDown(Owner(state), &key, &modifiers, (lParam >> 30) & 1);
                if (key == 0 || (*Field(state, AutoRepeatField) == 0 && ((lParam >> 30) & 1) != 0))
                {
                    // A handled key, or a repeat while auto repeat is off, sends nothing, its character included.
                    *Field(state, SuppressCharField) = 1;
                }
                else if ((modifiers & 1) != 0)
                {
                    // With Shift held, the key goes to the function-key path instead of HandleKey.
                    DispatchFunctionKey(state, key, 0);
                }
                else
                {
                    HandleKey(state, key, 0);
                }
                break;
            case 0x102:
                // WM_CHAR passes the character with the 0x10000 flag, where key-downs pass 0.
                HandleKey(state, wParam, 0x10000);
                break;
            case 0x201:
                // A left press starts a selection with mode 0; a move with the left button held
                // (wParam bit 1) extends it with mode 1.
                SelectAt(state, 0, (short)lParam, lParam >> 16);
                break;
            case 0x200:
                if ((wParam & 1) != 0)
                {
                    SelectAt(state, 1, (short)lParam, lParam >> 16);
                }
                break;
            // A horizontal scroll only refreshes the bars; a vertical one scrolls first, then
            // refreshes.
            case 0x114:
                RefreshScrollBars(state);
                break;
            case 0x115:
                HandleVerticalScroll(state, wParam, lParam);
                RefreshScrollBars(state);
                break;
            // Each WM_TIMER tick flips the flag at offset 6740 and repaints the whole window.
            case 0x113:
                *Field(state, 6740) ^= 1;
                InvalidateRectNative(handle, null, 0);
                break;
            // WM_USER + 1 repaints the window and updates the caret.
            case 1025:
                InvalidateRectNative(handle, null, 0);
                UpdateCaret(state);
                break;
            case 7:
                // Gaining focus reapplies the display setting from offset 28, and losing focus
                // destroys the caret, in line with a window owning the caret only while focused.
                ApplyDisplaySetting(state, *Field(state, 28));
                break;
            case 8:
                DestroyCaretNative(handle);
                break;
        }
        // Every path that reaches here returns 0.
        return 0;
    }

    static unsafe bool IsSelected(TerminalState* state, int line, int column)
    {
        // A zero at offset 7140 means there is no selection.
        if (*Field(state, 7140) == 0)
        {
            return false;
        }
        long start = (long)*Field(state, 7176) << 16 | (uint)*Field(state, 7180);
        long end = (long)*Field(state, 7184) << 16 | (uint)*Field(state, 7188);
        long here = (long)line << 16 | (uint)column;
        return here >= System.Math.Min(start, end) && here <= System.Math.Max(start, end);
    }

    /// <summary>
    /// Paints every shown cell: its font by line size and underline, its colours, then the text.
    /// </summary>
    static unsafe void PaintTerminal(TerminalState* state, WindowHandle* window)
    {
        tagPAINTSTRUCT paint;
        DeviceContext* dc = BeginPaintNative(window, &paint);
        // When no paint context is available, it returns before taking the lock.
        if (dc == null)
        {
            return;
        }
        // The critical section at state offset 4 is held while the screen is read; the finally
        // block releases it and ends the paint even if drawing throws.
        EnterCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
        try
        {
            if (*Field(state, 1576) == 0)
            {
                PrepareOutput(state);
            }
            // The loop's highest column is the value at 7116, so alternate is 1 when 81 or more
            // columns are painted.
            uint alternate = *Field(state, 7116) >= 80 ? 1u : 0u;
            int cellHeight = *Field(state, CellHeightField);
            // The whole area is first filled with the brush at offset 1304, after setting colours
            // as for cell value 32; the 8192 square covers any client area up to that size.
            ApplyCellColors(state, 32, dc);
            tagRECT all = new tagRECT { left = 0, top = 0, right = 8192, bottom = 8192 };
            FillRectWithBrushNative(dc, &all, (HBRUSH__*)(*Field(state, 1304)));
            for (int viewRow = 0; viewRow <= *Field(state, 7112); viewRow++)
            {
                // View rows count from the top line at offset 7172, and the first line GetLine
                // cannot supply stops the painting.
                int line = *Field(state, 7172) + viewRow;
                uint* row = GetLine(state, line);
                if (row == null)
                {
                    break;
                }
                int x = 0;
                for (int column = 0; column <= *Field(state, 7116); column++)
                {
                    // Selected cells are painted with bit 0x10000 flipped.
                    uint cell = IsSelected(state, line, column) ? row[column] ^ 0x10000u : row[column];
                    int width, height;
                    SelectCellFont(state, alternate, cell, cell, &width, &height, dc);
                    ApplyCellColors(state, cell, dc);
                    ushort character = TranslateKeyCode(state, cell);
                    // A cell whose 0xC00000 bits equal 0x800000 is drawn one cell height higher:
                    // at view row 3 with height 16, y is 32 instead of 48.
                    int y = viewRow * cellHeight - ((cell & 0xC00000u) == 0x800000u ? cellHeight : 0);
                    TextOutWideNative(dc, x, y, &character, 1);
                    // x advances by the width SelectCellFont reports for each cell, so cells in
                    // one row can differ in width.
                    x += width;
                }
            }
        }
        finally
        {
            LeaveCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
            EndPaintNative(window, &paint);
        }
    }

    /// <summary>
    /// Opens the default printer when auto print or the printer controller turns on, and ends
    /// its document when both are off.
    /// </summary>
    static unsafe void UpdatePrinter(TerminalState* state)
    {
        // A printer context is opened only when either mode is on and none is open at offset 1268;
        // it is closed only when both modes are off and one is open.
        bool printing = *Field(state, AutoPrintField) != 0 || *Field(state, ControllerField) != 0;
        if (printing && *Field(state, 1268) == 0)
        {
            // The profile's device entry is "name,driver,port".
            sbyte* device = stackalloc sbyte[128];
            sbyte* section = stackalloc sbyte[8];
            sbyte* key = stackalloc sbyte[8];
            sbyte* none = stackalloc sbyte[1];
            CopyAscii("windows", section);
            CopyAscii("device", key);
            *none = 0;
            GetPrivateProfileStringNative(section, key, none, device, 128);
            // The entry is split in place with NULs, leaving device as the name, driver after it
            // and the port cut off. Without a comma, driver stays null and device keeps the whole
            // entry.
            sbyte* driver = FindCharNative(device, ',');
            if (driver != null)
            {
                *driver++ = 0;
                sbyte* port = FindCharNative(driver, ',');
                if (port != null)
                {
                    *port = 0;
                }
            }
            *Field(state, 7020) = 0;
            // Offset 7020 ends as 1 only when a printer context was made but StartDoc failed;
            // offset 6280 is 1 when the document started.
            if (CreatePrinterDc(state, device, driver) != 0)
            {
                _DOCINFOA document;
                *Field(state, 6280) = StartDocNative((DeviceContext*)(*Field(state, 1268)), &document) != 0 ? 1 : 0;
                *Field(state, 7020) = *Field(state, 6280) == 0 ? 1 : 0;
            }
        }
        else if (!printing && *Field(state, 1268) != 0)
        {
            // A partly gathered line is printed before the printer's resources are released.
            if (*Field(state, PrintLengthField) != 0)
            {
                PrintLine(state);
            }
            ReleaseResources(state);
            *Field(state, 6280) = 0;
        }
    }

    /// <summary>
    /// Writes text.Length + 1 bytes, so "windows" needs all 8 bytes of its buffer.
    /// </summary>
    static unsafe void CopyAscii(string text, sbyte* destination)
    {
        for (int i = 0; i < text.Length; i++)
        {
            destination[i] = (sbyte)text[i];
        }
        destination[text.Length] = 0;
    }

    static unsafe void AddPrintedUnit(TerminalState* state, uint c)
    {
        int* length = Field(state, PrintLengthField);
        // At most 255 bytes are kept per line and later ones are dropped until PrintLine resets
        // the count; characters from 256 up are stored as '?'.
        if (*length < 255)
        {
            ((byte*)state)[PrintLineField + *length] = (byte)(c < 256 ? c : '?');
            *length = *length + 1;
        }
    }

    /// <summary>
    /// Prints the line gathered so far and starts a new one.
    /// </summary>
    static unsafe void PrintLine(TerminalState* state)
    {
        // Without a printer the gathered line is discarded, but the length is still reset, so a
        // new line always starts empty.
        int* length = Field(state, PrintLengthField);
        DeviceContext* printer = (DeviceContext*)(*Field(state, 1268));
        if (printer != null)
        {
            TextOutNative(printer, 0, 0, (sbyte*)(((byte*)state) + PrintLineField), *length);
        }
        *length = 0;
    }
}
