/// <summary>
/// The terminal engine: state setup, output parsing, modes, screen text, history and keys. Its
/// fields sit in the state block beside the ones the rest of the module reads (7208 on are its own).
/// </summary>
internal partial class Module
{
    // State offsets of the engine's own fields.
    internal const int AutoWrapField = 7208, AutoRepeatField = 7212, CursorKeysField = 7216, KeyPadField = 7220, NewLineField = 7224;
    /// <summary>
    /// Every field constant is a byte offset from the start of the state block, read through Field
    /// as a 4-byte int. TabsField is the exception: it starts a run of one byte per column, 7376 +
    /// 132 = 7508, which ends exactly where Vt52RowField begins.
    /// </summary>
    internal const int SendReceiveField = 7228, SmoothScrollField = 7232, AutoPrintField = 7236, ControllerField = 7240, InsertField = 7244;
    internal const int RegionTopField = 7252, RegionBottomField = 7256, AttributesField = 7260, SavedCursorField = 7264;
    /// <summary>
    /// ParamsField holds 16 ints, 7284 + 16 * 4 = 7348, which is where PrivateField starts. This is
    /// why the CSI parser caps ParamCountField at 16.
    /// </summary>
    internal const int ParserField = 7276, ParamCountField = 7280, ParamsField = 7284, PrivateField = 7348, IntermediateField = 7352;
    /// <summary>
    /// CharSetsField is two ints, one per shift state. ShiftField (0 or 1, set by SO/SI) picks
    /// which of them PrintUnit checks for the graphics set.
    /// </summary>
    internal const int CharSetsField = 7356, ShiftField = 7364, PendingWrapField = 7368, NationalField = 7372, TabsField = 7376;
    internal const int Vt52RowField = 7508, PrintLengthField = 7516, PrintLineField = 7520, HistoryField = 7788, HistoryCountField = 7792;
    /// <summary>
    /// FontMetricsField starts ten 8-byte pairs (average width, then cell height), one per font
    /// slot, ending at 7892, inside StateSize.
    /// </summary>
    internal const int HistoryCapacityField = 7796, SuppressCharField = 7800, CellWidthField = 7804, CellHeightField = 7808, FontMetricsField = 7812;

    /// <summary>
    /// Every row holds this many cells, so a change of columns keeps the rows.
    /// </summary>
    public const int RowCells = 132;
    /// <summary>
    /// The row pointer array is always allocated and freed at this size. SetScreenGeometry clamps
    /// the last row index to MaximumRows - 1, so resizing only changes how many rows are used.
    /// </summary>
    public const int MaximumRows = 72;
    /// <summary>
    /// All field offsets, including the last font metrics pair at 7884..7891, must stay below this
    /// size.
    /// </summary>
    public const int StateSize = 8192;

    /// <summary>
    /// The twelve national positions, and what each national set puts there (NationalCharSet order).
    /// </summary>
    const string NationalPositions = "#@[\\]^_`{|}~";
    /// <summary>
    /// Indexed by the value at NationalField. Each string replaces the character found at the same
    /// index of NationalPositions. Entry 0 matches NationalPositions itself, and PrintUnit only
    /// substitutes for sets above 0.
    /// </summary>
    static readonly string[] NationalSets = {
        "#@[\\]^_`{|}~", "£@[\\]^_`{|}~", "£¾ÿ½|^_`¨f¼´", "#@ÄÖÅÜ_éäöåü", "£à°ç§^_`éùè¨", "#àâçêî_ôéùèû",
        "#§ÄÖÜ^_`äöüß", "£§°çé^_ùàòèì", "#ÄÆØÅÜ_äæøåü", "#@ÃÇÕ^_`ãçõ~", "£§¡Ñ¿^_`°ñç~", "#ÉÆØÅÜ_éæøåü", "ùàéçêîèôäöüû" };

    /// <summary>
    /// Reads and writes every field as an int at a byte offset. Pointers such as the owner, the row
    /// array and fonts are stored in these slots by casting them to int.
    /// </summary>
    static unsafe int* Field(TerminalState* state, int offset)
    {
        return (int*)(((byte*)state) + offset);
    }

    /// <summary>
    /// Offset 0 holds the owner pointer that CreateState stores. It is compared with null before
    /// each DispatchLine, DispatchKeyPress or ApplyTerminalOption call.
    /// </summary>
    static unsafe CUnmanagedPowerVt* Owner(TerminalState* state)
    {
        return (CUnmanagedPowerVt*)(*Field(state, 0));
    }

    /// <summary>
    /// Makes a state block for the control: an 80 by 24 screen, default colours and modes, tab
    /// stops every 8 columns, and history kept up to the given count.
    /// </summary>
    public static unsafe TerminalState* CreateState(CUnmanagedPowerVt* owner, int historyLines)
    {
        // The critical section at offset 4 guards ProcessUnits and ReadUnits. 7108 holds the row
        // pointer array, 7112 the last row index and 7116 the last column index, so 23 and 79 give
        // the 80 by 24 screen.
        TerminalState* state = (TerminalState*)GlobalAllocNative(StateSize);
        *Field(state, 0) = (int)owner;
        InitializeCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
        *Field(state, 7048) = 1;
        uint** rows = (uint**)GlobalAllocNative((uint)(MaximumRows * sizeof(uint*)));
        for (int row = 0; row < MaximumRows; row++)
        {
            rows[row] = NewRow(0);
        }
        *Field(state, 7108) = (int)rows;
        *Field(state, 7112) = 23;
        *Field(state, 7116) = 79;
        // Colours with the top bit set are system colour indices: window text and window.
        *Field(state, 1208) = unchecked((int)0x80000008);
        *Field(state, 1212) = unchecked((int)0x80000005);
        *Field(state, 1216) = unchecked((int)0x80000008);
        *((float*)(((byte*)state) + 6744)) = 1.0f;
        *((float*)(((byte*)state) + 6748)) = 0.5f;
        *Field(state, 7148) = 2;
        *Field(state, 7192) = historyLines;
        *Field(state, AutoWrapField) = 1;
        *Field(state, AutoRepeatField) = 1;
        *Field(state, SendReceiveField) = 1;
        *Field(state, RegionBottomField) = 23;
        // Stops start at column 8 and repeat every 8 columns up to 128. Column 0 is never a stop,
        // and a HT from column 3 lands on 8.
        for (int column = 8; column < RowCells; column += 8)
        {
            ((byte*)state)[TabsField + column] = 1;
        }
        return state;
    }

    /// <summary>
    /// A blank cell is a space that keeps only the background nibble (bits 28-31) of the given
    /// attributes. Bold, underline, line size and foreground never carry over to blanks.
    /// </summary>
    static unsafe uint* NewRow(uint attributes)
    {
        uint* row = (uint*)GlobalAllocNative(RowCells * sizeof(uint));
        for (int column = 0; column < RowCells; column++)
        {
            row[column] = 32u | (attributes & 0xF0000000u);
        }
        return row;
    }

    /// <summary>
    /// 7108 holds the MaximumRows row pointers. Callers pass a row index between 0 and the last row
    /// index at 7112.
    /// </summary>
    static unsafe uint* ScreenRow(TerminalState* state, int row)
    {
        return ((uint**)(*Field(state, 7108)))[row];
    }

    /// <summary>
    /// A line by its index among the history (oldest first) and then the screen rows; null past the end.
    /// </summary>
    static unsafe uint* GetLine(TerminalState* state, int line)
    {
        int history = *Field(state, HistoryCountField);
        if (line < 0)
        {
            return null;
        }
        if (line < history)
        {
            return ((uint**)(*Field(state, HistoryField)))[line];
        }
        if (line - history > *Field(state, 7112))
        {
            return null;
        }
        return ScreenRow(state, line - history);
    }

    /// <summary>
    /// The first output builds the default fonts when none were set and places the caret.
    /// </summary>
    public static unsafe void PrepareOutput(TerminalState* state)
    {
        // Slot 0 of the font table at 1576 stays zero until BuildFonts runs, so the default
        // monospace fonts are only built the first time.
        if (*Field(state, 1576) == 0)
        {
            sbyte* face = stackalloc sbyte[32];
            byte[] name = System.Text.Encoding.ASCII.GetBytes(System.Drawing.FontFamily.GenericMonospace.Name);
            fixed (byte* source = name)
            {
                // The copy is capped at 32 bytes including the terminator, which is the size of
                // the face buffer and of lfFaceName.
                CopyStringBounded(state, face, (sbyte*)source, (uint)System.Math.Min(32, name.Length + 1));
            }
            // A negative GDI height asks for a character height of 16 pixels. Character set 0 is
            // passed.
            BuildFonts(state, face, -16, 0);
        }
        UpdateCaret(state);
    }

    /// <summary>
    /// Makes the ten font slots from one face: normal, double width, double height and underlined
    /// forms, and the same narrowed for 132 columns ("alternate"). Each slot's cell size is kept.
    /// </summary>
    public static unsafe void BuildFonts(TerminalState* state, sbyte* face, int height, int charSet)
    {
        DisposeBrushes(state);
        tagLOGFONTA logFont = default(tagLOGFONTA);
        CopyStringBounded(state, logFont.lfFaceName, face, 32);
        logFont.lfHeight = height;
        logFont.lfWeight = 400;
        logFont.lfCharSet = (byte)charSet;
        logFont.lfPitchAndFamily = 1;
        // One font is made first only to measure the face's average character width. It is then
        // deselected by selecting the stock object and deleted, before the ten slot fonts are
        // made.
        DeviceContext* dc = GetWindowDeviceContext(null);
        SelectGdiObject(dc, CreateFontIndirectNative(&logFont));
        tagTEXTMETRICA metrics;
        GetTextMetricsNative(dc, &metrics);
        DeleteObjectNative(SelectGdiObject(dc, (void*)GetStockObjectNative(16)));
        int width = metrics.tmAveCharWidth;
        // Scales the width so 132 columns take the space of 80. For example, width 8 gives 8 * 80
        // / 132 = 4, and the result never drops below 1.
        int narrow = System.Math.Max(1, width * 80 / RowCells);
        // Slot offsets from 1576, with the width, height factor and underline of each.
        int[] widths = { width, narrow, 2 * width, 2 * narrow, 2 * width, 2 * narrow, width, narrow, 2 * width, 2 * width };
        int[] tall = { 1, 1, 1, 1, 2, 2, 1, 1, 2, 1 };
        int[] underline = { 0, 0, 0, 0, 0, 0, 1, 1, 1, 1 };
        // Each slot keeps its font handle at 1576 + slot * 4 and its metrics pair. The height
        // stored is divided by the height factor, so slots 4, 5 and 8 report the height of one
        // text row.
        for (int slot = 0; slot < 10; slot++)
        {
            logFont.lfWidth = widths[slot];
            logFont.lfHeight = height * tall[slot];
            logFont.lfUnderline = (byte)underline[slot];
            HFONT__* font = CreateFontIndirectNative(&logFont);
            SelectGdiObject(dc, font);
            GetTextMetricsNative(dc, &metrics);
            *Field(state, 1576 + slot * 4) = (int)font;
            *Field(state, FontMetricsField + slot * 8) = metrics.tmAveCharWidth;
            *Field(state, FontMetricsField + slot * 8 + 4) = metrics.tmHeight / tall[slot];
        }
        // The stock object is selected back so the last slot font is no longer in the DC when it
        // is released. All ten slot fonts stay alive in the state.
        SelectGdiObject(dc, (void*)GetStockObjectNative(16));
        ReleaseDcNative(null, dc);
        *Field(state, CellWidthField) = *Field(state, FontMetricsField);
        *Field(state, CellHeightField) = *Field(state, FontMetricsField + 4);
        // The cell size used for the caret, hit testing and CellWidth comes from slot 0, read
        // above from the FontMetricsField pair.
        RefreshCaretVisibility(state);
    }

    /// <summary>
    /// A handle that matches no slot falls back to slot 0, so unknown fonts report the normal
    /// font's cell size.
    /// </summary>
    static unsafe int FontSlot(TerminalState* state, void* font)
    {
        for (int slot = 0; slot < 10; slot++)
        {
            if (*Field(state, 1576 + slot * 4) == (int)font)
            {
                return slot;
            }
        }
        return 0;
    }

    /// <summary>
    /// The width a character of this font takes; a double width font takes two cells.
    /// </summary>
    public static unsafe int GetFontCellWidth(TerminalState* state, void* font)
    {
        return *Field(state, FontMetricsField + FontSlot(state, font) * 8);
    }

    public static unsafe int GetFontCellHeight(TerminalState* state, void* font)
    {
        return *Field(state, FontMetricsField + FontSlot(state, font) * 8 + 4);
    }

    static unsafe int CellWidth(TerminalState* state)
    {
        // The narrow slot 1 is used once the last column index is 80 or more. For example, 132
        // columns (last index 131) use the narrow width, while 80 columns (last index 79) use slot
        // 0.
        return *Field(state, FontMetricsField + (*Field(state, 7116) >= 80 ? 8 : 0));
    }

    public static unsafe void ReleaseState(TerminalState* state)
    {
        // The window handle at 7204 is cleared and removed from windowStates before it is
        // destroyed. The screen rows, history lines and arrays are then freed, and the critical
        // section is deleted last.
        WindowHandle* window = (WindowHandle*)(*Field(state, 7204));
        *Field(state, 7204) = 0;
        windowStates.Remove((int)window);
        if (IsWindowNative(window) != 0)
        {
            DestroyWindowHandle(window);
        }
        ReleaseResources(state);
        DisposeBrushes(state);
        DeleteObjectNative((void*)(*Field(state, 1300)));
        DeleteObjectNative((void*)(*Field(state, 1304)));
        uint** rows = (uint**)(*Field(state, 7108));
        for (int row = 0; row < MaximumRows; row++)
        {
            GlobalFreeNative(rows[row]);
        }
        GlobalFreeNative(rows);
        uint** history = (uint**)(*Field(state, HistoryField));
        for (int line = 0; line < *Field(state, HistoryCountField); line++)
        {
            GlobalFreeNative(history[line]);
        }
        GlobalFreeNative(history);
        DeleteCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
    }

    /// <summary>
    /// The control's state is released on its own (DisposeState); this forgets it.
    /// </summary>
    public static unsafe void ReleaseUnmanaged(CUnmanagedPowerVt* control)
    {
        *((int*)(((byte*)control) + 4)) = 0;
    }

    /// <summary>
    /// Sets the first shown line, the last row index and the last column index. Rows that still
    /// fit keep their text; the cursor and scroll region are kept inside the new size.
    /// </summary>
    public static unsafe void SetScreenGeometry(TerminalState* state, int firstLine, int lastRow, int lastColumn)
    {
        // Both indices are clamped to the allocated row size. For example, a last row of 100
        // becomes 71 and a last column of 200 becomes 131.
        lastRow = System.Math.Max(0, System.Math.Min(MaximumRows - 1, lastRow));
        lastColumn = System.Math.Max(0, System.Math.Min(RowCells - 1, lastColumn));
        // The scroll region is reset to the whole screen only when the row count really changes. A
        // column change keeps any region set by ESC [ r.
        if (lastRow != *Field(state, 7112))
        {
            *Field(state, RegionTopField) = 0;
            *Field(state, RegionBottomField) = lastRow;
        }
        *Field(state, 7112) = lastRow;
        *Field(state, 7116) = lastColumn;
        int history = *Field(state, HistoryCountField);
        // The first shown line can point at most at the live screen, which is the first line after
        // the history. 7084 and 7172 are both kept equal to it.
        firstLine = System.Math.Max(0, System.Math.Min(history, firstLine));
        *Field(state, 7084) = firstLine;
        *Field(state, 7172) = firstLine;
        *Field(state, 7132) = System.Math.Min(*Field(state, 7132), lastRow);
        *Field(state, 7128) = System.Math.Min(*Field(state, 7128), lastColumn);
        RefreshCaretVisibility(state);
        UpdateCaret(state);
        SetScrollRange(state);
    }

    /// <summary>
    /// Gives the vertical bar its range, the history and the screen rows, and its page, the rows
    /// shown, so the thumb at the bottom is the live screen; then places the thumb on the first
    /// shown line.
    /// </summary>
    static unsafe void SetScrollRange(TerminalState* state)
    {
        tagSCROLLINFO info = default(tagSCROLLINFO);
        info.cbSize = (uint)sizeof(tagSCROLLINFO);
        info.fMask = 3; // SIF_RANGE | SIF_PAGE
        info.nMax = *Field(state, HistoryCountField) + *Field(state, 7112);
        info.nPage = (uint)(*Field(state, 7112) + 1);
        SetScrollInfoNative((WindowHandle*)(*Field(state, 7204)), 1, &info);
        InvalidateRows(state, 0);
    }

    /// <summary>
    /// Keeps the caret on the cursor cell, or out of sight while the view is scrolled back.
    /// </summary>
    public static unsafe void UpdateCaret(TerminalState* state)
    {
        WindowHandle* window = (WindowHandle*)(*Field(state, 7204));
        if (IsWindowNative(window) == 0)
        {
            return;
        }
        int column, row;
        GetCursorCoordinates(state, &column, &row);
        row += *Field(state, HistoryCountField) - *Field(state, 7172);
        SetCaretPosNative(window, column * CellWidth(state), row * *Field(state, CellHeightField));
    }

    /// <summary>
    /// Shapes the caret for the cursor style: 0 block, 1 underline, 2 invisible.
    /// </summary>
    public static unsafe void ApplyDisplaySetting(TerminalState* state, int setting)
    {
        *Field(state, 28) = setting;
        WindowHandle* window = (WindowHandle*)(*Field(state, 7204));
        if (IsWindowNative(window) == 0)
        {
            return;
        }
        int width = CellWidth(state);
        int height = *Field(state, CellHeightField);
        // The old caret is destroyed before the new one is made. Setting 2 leaves it destroyed, so
        // no caret is shown. The setting is stored at 28 even when there is no window.
        DestroyCaretNative(window);
        if (setting != 2)
        {
            // An underline caret is one eighth of the cell height but at least 2 pixels. For
            // example, a 16-pixel cell gives 2 and a 24-pixel cell gives 3.
            CreateCaretNative(window, null, width, setting == 1 ? System.Math.Max(2, height / 8) : height);
            UpdateCaret(state);
            SetCaretVisibleNative(window, 1);
        }
    }

    public static unsafe uint GetOption(TerminalState* state, int option)
    {
        switch (option)
        {
            case 1: case 2: case 3: case 4: case 5: case 45: case 46:
                // The terminal type options are exclusive, so only the one GetTerminalType reports
                // reads 1.
                return GetTerminalType(state) == option ? 1u : 0u;
            case 6: return (uint)*Field(state, AutoPrintField);
            case 29: return (uint)*Field(state, ControllerField);
            case 7: return (uint)*Field(state, AutoRepeatField);
            case 8: return (uint)*Field(state, AutoWrapField);
            // Options 15 and 33 report the column and row counts, which are the stored last
            // indices plus one.
            case 15: return (uint)(*Field(state, 7116) + 1);
            case 33: return (uint)(*Field(state, 7112) + 1);
            case 19: return (uint)*Field(state, CursorKeysField);
            case 23: return (uint)*Field(state, 1260);
            case 24: return (uint)*Field(state, KeyPadField);
            case 25: return (uint)*Field(state, NewLineField);
            case 27: return (uint)*Field(state, SendReceiveField);
            case 35: return (uint)*Field(state, SmoothScrollField);
        }
        return 0;
    }

    /// <summary>
    /// Applies an option (see ApplyTerminalOption for their numbers). Option 40 edits the tab
    /// stops: column + 1 sets one, 0x10000 | column + 1 clears one, 0x20000 clears all.
    /// </summary>
    public static unsafe int SetOption(TerminalState* state, int option, uint value)
    {
        switch (option)
        {
            case 1: case 2: case 3: case 4: case 5: case 45: case 46:
                if (value != 0)
                {
                    // The option number maps to the type value kept at 7148. Options 1-5 give 0,
                    // 1, 2, 4 and 8, option 45 gives 16 and option 46 gives 32. A value of 0
                    // leaves the type as it was.
                    int[] types = { 0, 1, 2, 4, 8 };
                    *Field(state, 7148) = option == 45 ? 16 : option == 46 ? 32 : types[option - 1];
                }
                break;
            case 6:
                *Field(state, AutoPrintField) = (int)value;
                UpdatePrinter(state);
                break;
            case 29:
                *Field(state, ControllerField) = (int)value;
                UpdatePrinter(state);
                break;
            case 7: *Field(state, AutoRepeatField) = (int)value; break;
            case 8: *Field(state, AutoWrapField) = (int)value; break;
            case 15:
                // A column change keeps the rows and first shown line, then erases the screen,
                // resets the region and homes the cursor. The caret is reshaped because CellWidth
                // can switch between the normal and narrow slot.
                SetScreenGeometry(state, *Field(state, 7084), *Field(state, 7112), (int)value - 1);
                EraseRows(state, 0, *Field(state, 7112));
                *Field(state, RegionTopField) = 0;
                *Field(state, RegionBottomField) = *Field(state, 7112);
                SetCursorCoordinates(state, 0, 0);
                ApplyDisplaySetting(state, *Field(state, 28));
                break;
            case 33: SetVisibleRowCount(state, (int)value); break;
            case 19: *Field(state, CursorKeysField) = (int)value; break;
            case 23: SetReverseVideoFlag(state, (int)value); break;
            case 24: *Field(state, KeyPadField) = (int)value; break;
            case 25: *Field(state, NewLineField) = (int)value; break;
            case 27: *Field(state, SendReceiveField) = (int)value; break;
            case 35: *Field(state, SmoothScrollField) = (int)value; break;
            case 40:
                byte* tabs = ((byte*)state) + TabsField;
                // The column is 1-based in the low word, so 0x10000 | 9 clears the stop at column
                // 8. A low word of 0 with no flag changes nothing.
                int column = (int)(value & 0xFFFF) - 1;
                if ((value & 0x20000) != 0)
                {
                    for (int i = 0; i < RowCells; i++)
                    {
                        tabs[i] = 0;
                    }
                }
                else if (column >= 0 && column < RowCells)
                {
                    tabs[column] = (byte)((value & 0x10000) != 0 ? 0 : 1);
                }
                break;
            default:
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// Asks the owner to change an option, so that its event fires.
    /// </summary>
    static unsafe void RequestOption(TerminalState* state, int option, uint value)
    {
        int handled;
        if (Owner(state) != null)
        {
            // Going through the owner lets it raise its option event. When the owner handles the
            // change, it is expected to reach SetOption. Without an owner the state changes
            // directly.
            ApplyTerminalOption(Owner(state), option, value, &handled);
        }
        else
        {
            SetOption(state, option, value);
        }
    }

    public static unsafe void ProcessText(TerminalState* state, byte* data, uint length)
    {
        ProcessUnits(state, data, null, length);
    }

    public static unsafe void ProcessText(TerminalState* state, ushort* data, uint length)
    {
        ProcessUnits(state, null, data, length);
    }

    /// <summary>
    /// One parser for bytes and for UTF-16 units: whichever pointer is given is read.
    /// </summary>
    static unsafe void ProcessUnits(TerminalState* state, byte* bytes, ushort* units, uint length)
    {
        // Parsing holds the same lock as ReadUnits, so text reads never see a half-applied
        // sequence.
        EnterCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
        try
        {
            // Snap the view back to the live screen on output.
            *Field(state, 7172) = *Field(state, HistoryCountField);
            *Field(state, 7084) = *Field(state, HistoryCountField);
            for (uint i = 0; i < length; i++)
            {
                // Only one of the two pointers is non-null. Bytes are widened to the same uint
                // unit as UTF-16 units.
                ProcessUnit(state, bytes != null ? bytes[i] : units[i]);
            }
            SetScrollRange(state);
        }
        finally
        {
            LeaveCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
        }
    }

    // Parser states.
    internal const int Ground = 0, Escape = 1, Csi = 2, Designate = 3, Vt52Row = 4, Vt52Column = 5;

    static unsafe void ProcessUnit(TerminalState* state, uint c)
    {
        int* parser = Field(state, ParserField);
        // Type value 1 is the one SetOption stores for option 2, which is the terminal type that
        // DEC mode 2 reset selects.
        bool vt52 = *Field(state, 7148) == 1;
        // ESC always starts a new sequence, even in the middle of another one. It clears all 16
        // parameters, the private marker and the intermediate.
        if (c == 27)
        {
            *parser = Escape;
            *Field(state, ParamCountField) = 0;
            *Field(state, PrivateField) = 0;
            *Field(state, IntermediateField) = 0;
            for (int i = 0; i < 16; i++)
            {
                *Field(state, ParamsField + i * 4) = 0;
            }
            return;
        }
        // CAN and SUB abandon any sequence in progress without running it.
        if (c == 24 || c == 26)
        {
            *parser = Ground;
            return;
        }
        switch (*parser)
        {
            case Escape:
                *parser = Ground;
                if (vt52)
                {
                    Vt52Escape(state, c);
                }
                else
                {
                    EscapeSequence(state, c);
                }
                return;
            case Csi:
                // The first digit opens parameter 1. For example, "ESC [ 12" stores 12 in
                // params[0] with a count of 1.
                if (c >= '0' && c <= '9')
                {
                    int* count = Field(state, ParamCountField);
                    if (*count == 0)
                    {
                        *count = 1;
                    }
                    int* value = Field(state, ParamsField + (*count - 1) * 4);
                    *value = *value * 10 + (int)(c - '0');
                }
                else if (c == ';')
                {
                    // A leading ';' counts an empty first parameter. For example, "ESC [ ; 5 H"
                    // gives a count of 2 with params[1] = 5, so the row falls back to 1.
                    int* count = Field(state, ParamCountField);
                    *count = System.Math.Min(16, (*count == 0 ? 1 : *count) + 1);
                }
                else if (c == '?' || c == '>' || c == '=')
                {
                    *Field(state, PrivateField) = (int)c;
                }
                else if (c >= 32 && c <= 47)
                {
                    *Field(state, IntermediateField) = (int)c;
                }
                else if (c >= 64 && c <= 126)
                {
                    *parser = Ground;
                    ControlSequence(state, c);
                }
                else if (c < 32)
                {
                    // Control characters inside a CSI act at once and leave the parser in the CSI
                    // state.
                    ControlCharacter(state, c);
                }
                // Other units in a CSI, such as ':' or '<', are dropped without ending the
                // sequence.
                return;
            case Designate:
                *parser = Ground;
                if (*Field(state, IntermediateField) == '#')
                {
                    SetLineSize(state, c);
                }
                else
                {
                    // '(' and '*' give 0, while ')' and '+' give 1, so only two slots exist. A
                    // final of '0' selects the graphics set, and any other final selects the
                    // normal set.
                    int set = *Field(state, IntermediateField) - '(';
                    *Field(state, CharSetsField + (set & 1) * 4) = c == '0' ? 1 : 0;
                }
                return;
            // VT52 ESC Y sends row and then column, each offset by 32. For example, '!' then '%'
            // place the cursor at row 1, column 5.
            case Vt52Row:
                *Field(state, Vt52RowField) = (int)c - 32;
                *parser = Vt52Column;
                return;
            case Vt52Column:
                *parser = Ground;
                SetCursorCoordinates(state, *Field(state, Vt52RowField), (int)c - 32);
                return;
        }
        // In ground state, C0 controls and DEL go to ControlCharacter. While printer controller
        // mode is on, printable text goes to the printer instead of the screen.
        if (c < 32 || c == 127)
        {
            ControlCharacter(state, c);
        }
        else if (*Field(state, ControllerField) != 0)
        {
            AddPrintedUnit(state, c);
        }
        else
        {
            PrintUnit(state, c);
        }
    }

    static unsafe void ControlCharacter(TerminalState* state, uint c)
    {
        // In printer controller mode, LF ends the printed line, CR is dropped and other controls
        // are passed to the printer as they are.
        if (*Field(state, ControllerField) != 0)
        {
            if (c == 10)
            {
                PrintLine(state);
            }
            else if (c != 13)
            {
                AddPrintedUnit(state, c);
            }
            return;
        }
        switch (c)
        {
            case 7:
                System.Media.SystemSounds.Beep.Play();
                break;
            case 8:
                *Field(state, PendingWrapField) = 0;
                SetCursorCoordinates(state, *Field(state, 7132), System.Math.Max(0, *Field(state, 7128) - 1));
                break;
            case 9:
                // The search starts one column to the right of the cursor and stops at the last
                // column when no stop follows. For example, from column 8 it moves to 16.
                int column = *Field(state, 7128) + 1;
                while (column < *Field(state, 7116) && ((byte*)state)[TabsField + column] == 0)
                {
                    column++;
                }
                column = System.Math.Min(column, *Field(state, 7116));
                MoveCursorColumn(state, (uint)(column - *Field(state, 7128)), 0);
                break;
            case 10:
            case 11:
            case 12:
                LineFeed(state);
                // In new line mode, LF, VT and FF also return the cursor to column 0.
                if (*Field(state, NewLineField) != 0)
                {
                    SetCursorCoordinates(state, *Field(state, 7132), 0);
                }
                break;
            case 13:
                *Field(state, PendingWrapField) = 0;
                SetCursorCoordinates(state, *Field(state, 7132), 0);
                break;
            case 14:
                *Field(state, ShiftField) = 1;
                break;
            case 15:
                *Field(state, ShiftField) = 0;
                break;
        }
    }

    /// <summary>
    /// Puts one character at the cursor with the current attributes, wrapping first when the
    /// last column was written and auto wrap is on; national and graphic sets apply here.
    /// </summary>
    static unsafe void PrintUnit(TerminalState* state, uint c)
    {
        int type = *Field(state, 7148);
        if ((type == 4 || type == 16) && c < 128)
        {
            // This applies only to type values 4 and 16, which come from options 4 and 45. For
            // example, with national set 3, '[' (position 2) becomes 'Ä'.
            int position = NationalPositions.IndexOf((char)c);
            int set = *Field(state, NationalField);
            if (position >= 0 && set > 0 && set < NationalSets.Length)
            {
                c = NationalSets[set][position];
            }
        }
        uint attributes = (uint)*Field(state, AttributesField);
        // Graphics characters keep their code and are only flagged with bit 20, which happens when
        // the active shift slot selects graphics and the code is 95..126.
        if (*Field(state, CharSetsField + *Field(state, ShiftField) * 4) != 0 && c >= 95 && c <= 126)
        {
            attributes |= 0x100000u;
        }
        int lastColumn = *Field(state, 7116);
        // This is a deferred wrap: writing the last column only sets the flag. The wrap happens
        // before the next printed character. Without auto wrap that character overwrites the last
        // column.
        if (*Field(state, PendingWrapField) != 0)
        {
            *Field(state, PendingWrapField) = 0;
            if (*Field(state, AutoWrapField) != 0)
            {
                LineFeed(state);
                SetCursorCoordinates(state, *Field(state, 7132), 0);
            }
        }
        uint* row = ScreenRow(state, *Field(state, 7132));
        int cursor = *Field(state, 7128);
        // In insert mode the cells from the cursor to the last column move right by one, and the
        // cell in the last column is lost.
        if (*Field(state, InsertField) != 0)
        {
            for (int i = lastColumn; i > cursor; i--)
            {
                row[i] = row[i - 1];
            }
        }
        // The new cell takes the line size bits (22-23) from the row's first cell, so text printed
        // on a double width or double height row keeps that size.
        row[cursor] = (c & 0xFFFFu) | attributes | (row[0] & 0xC00000u);
        // At the last column the cursor does not move, so the pending wrap flag records that the
        // cell was written.
        if (cursor >= lastColumn)
        {
            *Field(state, PendingWrapField) = 1;
        }
        else
        {
            SetCursorCoordinates(state, *Field(state, 7132), cursor + 1);
        }
    }

    /// <summary>
    /// Moves down a row, scrolling the region at its bottom. The row left is handed to the
    /// owner's Line event, and printed in auto print mode.
    /// </summary>
    static unsafe void LineFeed(TerminalState* state)
    {
        *Field(state, PendingWrapField) = 0;
        int row = *Field(state, 7132);
        uint* line = ScreenRow(state, row);
        ushort* text = stackalloc ushort[RowCells];
        // The row is read trimmed before the cursor moves. Its text goes to the owner's Line event
        // and, in auto print mode, to the printer as one line.
        int length = RowText(state, line, 0, *Field(state, 7116), text, 1);
        if (Owner(state) != null)
        {
            DispatchLine(Owner(state), text, (uint)length);
        }
        if (*Field(state, AutoPrintField) != 0)
        {
            for (int i = 0; i < length; i++)
            {
                AddPrintedUnit(state, text[i]);
            }
            PrintLine(state);
        }
        // Only a line feed on the region's bottom row scrolls. On a row outside the region, the
        // cursor moves down until the last screen row and then stays.
        if (row == *Field(state, RegionBottomField))
        {
            ScrollRegion(state, *Field(state, RegionTopField), row, 1);
        }
        else if (row < *Field(state, 7112))
        {
            SetCursorCoordinates(state, row + 1, *Field(state, 7128));
        }
    }

    /// <summary>
    /// Scrolls rows top..bottom up by count (down when negative), filling with blank rows. Rows
    /// scrolled off the top of the whole screen go to the history.
    /// </summary>
    static unsafe void ScrollRegion(TerminalState* state, int top, int bottom, int count)
    {
        uint** rows = (uint**)(*Field(state, 7108));
        uint blank = (uint)*Field(state, AttributesField);
        // Each pass moves the rows by one. No pass runs when top is below bottom.
        for (int n = 0; n < System.Math.Abs(count) && top < bottom + 1; n++)
        {
            if (count > 0)
            {
                uint* first = rows[top];
                for (int row = top; row < bottom; row++)
                {
                    rows[row] = rows[row + 1];
                }
                // When the whole screen scrolls up and history is kept, the row leaving the top
                // goes into the history. A fresh row then takes its place at the bottom; otherwise
                // the same row is reused.
                if (top == 0 && bottom == *Field(state, 7112) && KeepHistory(state, first))
                {
                    first = NewRow(blank);
                }
                rows[bottom] = first;
                // Filled rows take the current background from the attributes, like every other
                // erase.
                ClearRow(first, 0, RowCells - 1, blank);
            }
            else
            {
                uint* last = rows[bottom];
                for (int row = bottom; row > top; row--)
                {
                    rows[row] = rows[row - 1];
                }
                rows[top] = last;
                ClearRow(last, 0, RowCells - 1, blank);
            }
        }
        *Field(state, 7172) = *Field(state, HistoryCountField);
        *Field(state, 7084) = *Field(state, HistoryCountField);
    }

    /// <summary>
    /// Keeps a line in the history, dropping the oldest past the count at 7192; false when no
    /// history is kept.
    /// </summary>
    static unsafe bool KeepHistory(TerminalState* state, uint* line)
    {
        // The line count limit comes from CreateState's historyLines. At zero or below, no line is
        // kept, and ScrollRegion reuses the departing row.
        int limit = *Field(state, 7192);
        if (limit <= 0)
        {
            return false;
        }
        int count = *Field(state, HistoryCountField);
        uint** history = (uint**)(*Field(state, HistoryField));
        if (count + 1 > *Field(state, HistoryCapacityField))
        {
            // The pointer array grows to double the count, at least 64. For example, a full array
            // of 64 becomes 128, with the old pointers copied and the old array freed.
            int capacity = System.Math.Max(64, count * 2);
            uint** grown = (uint**)GlobalAllocNative((uint)(capacity * sizeof(uint*)));
            for (int i = 0; i < count; i++)
            {
                grown[i] = history[i];
            }
            GlobalFreeNative(history);
            history = grown;
            *Field(state, HistoryField) = (int)grown;
            *Field(state, HistoryCapacityField) = capacity;
        }
        // Once the limit is reached, the oldest line is freed and the rest shift down, so the
        // count never passes the limit.
        while (count >= limit)
        {
            GlobalFreeNative(history[0]);
            for (int i = 1; i < count; i++)
            {
                history[i - 1] = history[i];
            }
            count--;
        }
        // The history now owns the line. It is freed when dropped here or in ReleaseState.
        history[count] = line;
        *Field(state, HistoryCountField) = count + 1;
        return true;
    }

    static unsafe void ClearRow(uint* row, int from, int to, uint attributes)
    {
        // The range from..to is inclusive. Each cell becomes a space with only the background bits
        // of the attributes.
        for (int column = from; column <= to; column++)
        {
            row[column] = 32u | (attributes & 0xF0000000u);
        }
    }

    static unsafe void EraseRows(TerminalState* state, int from, int to)
    {
        for (int row = from; row <= to; row++)
        {
            ClearRow(ScreenRow(state, row), 0, RowCells - 1, (uint)*Field(state, AttributesField));
        }
    }

    static unsafe int Parameter(TerminalState* state, int index, int fallback)
    {
        // A missing parameter and an explicit 0 both give the fallback. For example, ESC [ 0 A
        // moves up one row, like ESC [ A.
        int value = index < *Field(state, ParamCountField) ? *Field(state, ParamsField + index * 4) : 0;
        return value == 0 ? fallback : value;
    }

    static unsafe void EscapeSequence(TerminalState* state, uint c)
    {
        int row = *Field(state, 7132);
        switch (c)
        {
            case '[':
                *Field(state, ParserField) = Csi;
                break;
            case '(': case ')': case '*': case '+': case '#':
                *Field(state, IntermediateField) = (int)c;
                *Field(state, ParserField) = Designate;
                break;
            // ESC 7 saves the column, row and attributes in three ints. ESC 8 restores all three.
            case '7':
                *Field(state, SavedCursorField) = *Field(state, 7128);
                *Field(state, SavedCursorField + 4) = row;
                *Field(state, SavedCursorField + 8) = *Field(state, AttributesField);
                break;
            case '8':
                *Field(state, AttributesField) = *Field(state, SavedCursorField + 8);
                SetCursorCoordinates(state, *Field(state, SavedCursorField + 4), *Field(state, SavedCursorField));
                break;
            case 'D':
                LineFeed(state);
                break;
            case 'E':
                LineFeed(state);
                SetCursorCoordinates(state, *Field(state, 7132), 0);
                break;
            case 'M':
                // Reverse index on the region's top row scrolls the region down one row. Anywhere
                // else it moves up, stopping at row 0.
                if (row == *Field(state, RegionTopField))
                {
                    ScrollRegion(state, row, *Field(state, RegionBottomField), -1);
                }
                else if (row > 0)
                {
                    SetCursorCoordinates(state, row - 1, *Field(state, 7128));
                }
                break;
            case 'H':
                // HTS sets a stop at the cursor column through option 40, which takes a 1-based
                // column.
                RequestOption(state, 40, (uint)(*Field(state, 7128) + 1));
                break;
            // The reset clears the attributes, region and screen and homes the cursor. It does not
            // change the modes, tabs or history.
            case 'c':
                *Field(state, AttributesField) = 0;
                *Field(state, RegionTopField) = 0;
                *Field(state, RegionBottomField) = *Field(state, 7112);
                EraseRows(state, 0, *Field(state, 7112));
                SetCursorCoordinates(state, 0, 0);
                break;
            case '=':
                RequestOption(state, 24, 1);
                break;
            case '>':
                RequestOption(state, 24, 0);
                break;
        }
    }

    /// <summary>
    /// VT52 escapes: A-D cursor moves, H home, J and K erase, Y row column, F/G graphics, = and >
    /// keypad, &lt; back to ANSI (VT100).
    /// </summary>
    static unsafe void Vt52Escape(TerminalState* state, uint c)
    {
        int row = *Field(state, 7132);
        int column = *Field(state, 7128);
        switch (c)
        {
            case 'A': SetCursorCoordinates(state, System.Math.Max(0, row - 1), column); break;
            case 'B': SetCursorCoordinates(state, System.Math.Min(*Field(state, 7112), row + 1), column); break;
            case 'C': SetCursorCoordinates(state, row, column + 1); break;
            case 'D': SetCursorCoordinates(state, row, System.Math.Max(0, column - 1)); break;
            case 'H': SetCursorCoordinates(state, 0, 0); break;
            case 'I': EscapeSequence(state, 'M'); break;
            case 'J':
                // VT52 erases use attributes 0, so the blanks have no background colour, unlike
                // the ANSI erases.
                ClearRow(ScreenRow(state, row), column, RowCells - 1, 0);
                EraseRows(state, row + 1, *Field(state, 7112));
                break;
            case 'K': ClearRow(ScreenRow(state, row), column, RowCells - 1, 0); break;
            case 'Y': *Field(state, ParserField) = Vt52Row; break;
            case 'F': *Field(state, CharSetsField) = 1; break;
            case 'G': *Field(state, CharSetsField) = 0; break;
            case '=': RequestOption(state, 24, 1); break;
            case '>': RequestOption(state, 24, 0); break;
            case '<': RequestOption(state, 3, 1); break;
        }
    }

    /// <summary>
    /// ESC # 3/4 double height top/bottom, 5 single, 6 double width: bits 22-23 of every cell in the row.
    /// </summary>
    static unsafe void SetLineSize(TerminalState* state, uint c)
    {
        // '3' and '4' mark the top and bottom halves of double height, '6' marks double width, and
        // '5' clears the bits back to single. Other finals return before any cell is touched.
        uint size = c == '3' ? 0x400000u : c == '4' ? 0x800000u : c == '6' ? 0xC00000u : 0u;
        if (c < '3' || c > '6')
        {
            return;
        }
        uint* row = ScreenRow(state, *Field(state, 7132));
        for (int column = 0; column < RowCells; column++)
        {
            // Every cell of the row gets the size, so that PrintUnit can read it from cell 0.
            row[column] = (row[column] & ~0xC00000u) | size;
        }
    }

    static unsafe void ControlSequence(TerminalState* state, uint c)
    {
        int row = *Field(state, 7132);
        int column = *Field(state, 7128);
        int lastRow = *Field(state, 7112);
        int lastColumn = *Field(state, 7116);
        int first = Parameter(state, 0, 1);
        // The mode is the raw first parameter, 0 when none was given. The first parameter with a
        // fallback of 1 serves as the count for moves.
        int mode = *Field(state, ParamsField);
        uint* line = ScreenRow(state, row);
        uint attributes = (uint)*Field(state, AttributesField);
        *Field(state, PendingWrapField) = 0;
        // Any control sequence cancels a pending wrap before it runs.
        if (*Field(state, IntermediateField) == '"' && c == 'p')
        {
            // DECSCL: 61 VT100, 62 VT220, 63 VT320; a second parameter of 1 means 7-bit.
            bool sevenBit = Parameter(state, 1, 0) == 1;
            // For example, ESC [ 62 ; 1 " p requests option 4, ESC [ 63 " p requests option 46,
            // and an unknown level requests option 3.
            RequestOption(state, mode == 61 ? 3 : mode == 62 ? (sevenBit ? 4 : 5) : mode == 63 ? (sevenBit ? 45 : 46) : 3, 1);
            return;
        }
        if (*Field(state, IntermediateField) == '*' && c == '|')
        {
            // The row count comes from the first parameter, which defaults to 1 when it is missing
            // or 0.
            RequestOption(state, 33, (uint)first);
            return;
        }
        switch (c)
        {
            case 'A': SetCursorCoordinates(state, System.Math.Max(0, row - first), column); break;
            case 'B': SetCursorCoordinates(state, System.Math.Min(lastRow, row + first), column); break;
            case 'C': SetCursorCoordinates(state, row, column + first); break;
            case 'D': SetCursorCoordinates(state, row, System.Math.Max(0, column - first)); break;
            case 'E': SetCursorCoordinates(state, System.Math.Min(lastRow, row + first), 0); break;
            case 'F': SetCursorCoordinates(state, System.Math.Max(0, row - first), 0); break;
            case 'G': SetCursorColumn(state, first); break;
            case 'd': SetCursorRow(state, System.Math.Min(first, lastRow + 1)); break;
            case 'H':
            case 'f':
                // The parameters are 1-based and the row is clamped to the screen. For example,
                // ESC [ 5 ; 10 H places the cursor at row 4, column 9.
                SetCursorCoordinates(state, System.Math.Min(first, lastRow + 1) - 1, Parameter(state, 1, 1) - 1);
                break;
            case 'J':
                // 0 erases from the cursor to the end of the screen and 1 erases from the start to
                // the cursor, inclusive. Any other value erases the whole screen. Empty row ranges
                // at the first or last row leave the loops without passes.
                if (mode == 0)
                {
                    ClearRow(line, column, RowCells - 1, attributes);
                    EraseRows(state, row + 1, lastRow);
                }
                else if (mode == 1)
                {
                    EraseRows(state, 0, row - 1);
                    ClearRow(line, 0, column, attributes);
                }
                else
                {
                    EraseRows(state, 0, lastRow);
                }
                break;
            case 'K':
                // 0 erases from the cursor to the end of the row, 1 from the start to the cursor,
                // and 2 the whole row.
                ClearRow(line, mode == 0 ? column : 0, mode == 1 ? column : RowCells - 1, attributes);
                break;
            case 'L':
            case 'M':
                // Lines are inserted and deleted only when the cursor is inside the region.
                // Deleting from row 0 while the region is the whole screen sends the deleted rows
                // to the history, following ScrollRegion's rule.
                if (row >= *Field(state, RegionTopField) && row <= *Field(state, RegionBottomField))
                {
                    ScrollRegion(state, row, *Field(state, RegionBottomField), c == 'L' ? -first : first);
                }
                break;
            case 'P':
                // Deletes characters by shifting the cells left. For example, at column 5 with a
                // count of 2 and last column 79, cells 5..77 take 7..79, and 78..79 become blanks.
                for (int i = column; i <= lastColumn; i++)
                {
                    line[i] = i + first <= lastColumn ? line[i + first] : 32u | (attributes & 0xF0000000u);
                }
                break;
            case '@':
                // Inserts blanks by shifting the cells right from the end backwards, so each cell
                // is read before it is overwritten.
                for (int i = lastColumn; i >= column; i--)
                {
                    line[i] = i - first >= column ? line[i - first] : 32u | (attributes & 0xF0000000u);
                }
                break;
            case 'X':
                // Erases the count of cells from the cursor, clipped at the last column.
                ClearRow(line, column, System.Math.Min(lastColumn, column + first - 1), attributes);
                break;
            case 'r':
                // For example, ESC [ 5 ; 20 r sets the region to rows 4..19 and homes the cursor.
                // A region with top not above bottom, such as 10;5, is ignored.
                int top = Parameter(state, 0, 1) - 1;
                int bottom = System.Math.Min(lastRow, Parameter(state, 1, lastRow + 1) - 1);
                if (top < bottom)
                {
                    *Field(state, RegionTopField) = top;
                    *Field(state, RegionBottomField) = bottom;
                    SetCursorCoordinates(state, 0, 0);
                }
                break;
            case 'g':
                // 3 clears every stop, and any other mode clears the stop at the cursor column.
                RequestOption(state, 40, mode == 3 ? 0x20000u : 0x10000u | (uint)(column + 1));
                break;
            case 'm':
                SelectGraphicRendition(state);
                break;
            case 'h':
            case 'l':
                uint on = c == 'h' ? 1u : 0u;
                // Every parameter is applied in turn. With no parameters, params[0] is 0, which
                // matches no mode.
                for (int i = 0; i < System.Math.Max(1, *Field(state, ParamCountField)); i++)
                {
                    SetMode(state, *Field(state, ParamsField + i * 4), *Field(state, PrivateField) == '?', on);
                }
                break;
            case 'i':
                // Media copy: ?5i/?4i auto print on/off, 5i/4i printer controller on/off.
                if (*Field(state, PrivateField) == '?' && (mode == 5 || mode == 4))
                {
                    RequestOption(state, 6, mode == 5 ? 1u : 0u);
                }
                else if (mode == 5 || mode == 4)
                {
                    RequestOption(state, 29, mode == 5 ? 1u : 0u);
                }
                break;
        }
    }

    static unsafe void SetMode(TerminalState* state, int mode, bool dec, uint on)
    {
        // Insert mode is set directly. Send/receive and new line go through the owner as options
        // 27 and 25.
        if (!dec)
        {
            switch (mode)
            {
                case 4: *Field(state, InsertField) = (int)on; break;
                case 12: RequestOption(state, 27, on); break;
                case 20: RequestOption(state, 25, on); break;
            }
            return;
        }
        switch (mode)
        {
            case 1: RequestOption(state, 19, on); break;
            // Resetting DEC mode 2 switches to the VT52 type (option 2). Setting it is ignored,
            // and VT52 ESC < leads back.
            case 2:
                if (on == 0)
                {
                    RequestOption(state, 2, 1);
                }
                break;
            // DEC mode 3 sets 132 columns and reset sets 80, through option 15.
            case 3: RequestOption(state, 15, on != 0 ? 132u : 80u); break;
            case 4: RequestOption(state, 35, on); break;
            case 5: RequestOption(state, 23, on); break;
            case 7: RequestOption(state, 8, on); break;
            case 8: RequestOption(state, 7, on); break;
        }
    }

    /// <summary>
    /// SGR into the cell bits Cell reads: 16 inverse, 17 bold, 18 blink, 19 underline, 24-27 the
    /// foreground and 28-31 the background, palette colour n stored as n + 1.
    /// </summary>
    static unsafe void SelectGraphicRendition(TerminalState* state)
    {
        // The cells' palette runs black, blue, green, cyan, red, magenta, yellow, white.
        const string palette = "04261537";
        uint attributes = (uint)*Field(state, AttributesField);
        // An empty parameter list counts as one 0 parameter, so ESC [ m resets the attributes.
        int count = System.Math.Max(1, *Field(state, ParamCountField));
        for (int i = 0; i < count; i++)
        {
            int code = *Field(state, ParamsField + i * 4);
            // Colours are stored plus one so that 0 means the default. For example, code 31 maps
            // to palette 4 and stores 5 in bits 24-27, and code 44 maps to palette 1 and stores 2
            // in bits 28-31.
            if (code == 0) attributes = 0;
            else if (code == 1) attributes |= 0x20000u;
            else if (code == 4) attributes |= 0x80000u;
            else if (code == 5) attributes |= 0x40000u;
            else if (code == 7) attributes |= 0x10000u;
            else if (code == 22) attributes &= ~0x20000u;
            else if (code == 24) attributes &= ~0x80000u;
            else if (code == 25) attributes &= ~0x40000u;
            else if (code == 27) attributes &= ~0x10000u;
            else if (code >= 30 && code <= 37) attributes = (attributes & ~0xF000000u) | ((uint)(palette[code - 30] - '0' + 1) << 24);
            else if (code == 39) attributes &= ~0xF000000u;
            else if (code >= 40 && code <= 47) attributes = (attributes & ~0xF0000000u) | ((uint)(palette[code - 40] - '0' + 1) << 28);
            else if (code == 49) attributes &= ~0xF0000000u;
        }
        *Field(state, AttributesField) = (int)attributes;
    }

    /// <summary>
    /// Copies the text of cells from..to into text, through TranslateKeyCode; trailing blanks are
    /// dropped when trim is set. Returns the count.
    /// </summary>
    static unsafe int RowText(TerminalState* state, uint* row, int from, int to, ushort* text, int trim)
    {
        int length = 0;
        for (int column = from; column <= to; column++)
        {
            // Each cell becomes one unit through TranslateKeyCode, and the text buffer must hold
            // to - from + 1 units.
            text[length++] = TranslateKeyCode(state, row[column]);
        }
        // Trimming drops trailing spaces, and a blank row trims to length 0.
        while (trim != 0 && length > 0 && text[length - 1] == 32)
        {
            length--;
        }
        return length;
    }

    /// <summary>
    /// The screen rows joined by CR LF (trailing blanks dropped when trim is set), or the selected
    /// text; *length in is the room in units, out the units needed, without the terminator.
    /// </summary>
    static unsafe void ReadUnits(TerminalState* state, ushort* buffer, uint* length, int trim, bool selection, bool wide)
    {
        EnterCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
        try
        {
            // By default the whole live screen is read: lines history..history + last row, with
            // all columns.
            int firstLine = *Field(state, HistoryCountField), lastLine = firstLine + *Field(state, 7112);
            int firstColumn = 0, lastColumn = *Field(state, 7116);
            if (selection)
            {
                firstLine = *Field(state, 7176);
                firstColumn = *Field(state, 7180);
                lastLine = *Field(state, 7184);
                lastColumn = *Field(state, 7188);
                if (lastLine < firstLine || (lastLine == firstLine && lastColumn < firstColumn))
                {
                    firstLine = *Field(state, 7184);
                    firstColumn = *Field(state, 7188);
                    lastLine = *Field(state, 7176);
                    lastColumn = *Field(state, 7180);
                }
                // Selected text is always trimmed, except for its last line, which keeps blanks up
                // to the end column.
                trim = 1;
            }
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            ushort* units = stackalloc ushort[RowCells];
            // Without a shown selection, the loop never runs and the result is empty.
            for (int line = firstLine; line <= lastLine && (!selection || *Field(state, 7140) != 0); line++)
            {
                uint* row = GetLine(state, line);
                if (row == null)
                {
                    break;
                }
                int from = line == firstLine ? firstColumn : 0;
                int to = line == lastLine ? lastColumn : *Field(state, 7116);
                // GetLine returning null stops the read at the end of the screen, so a selection
                // past it is cut short.
                int count = RowText(state, row, from, to, units, line == lastLine && selection ? 0 : trim);
                if (line != firstLine)
                {
                    text.Append("\r\n");
                }
                text.Append(new string((char*)units, 0, count));
            }
            // *length becomes the units needed without the terminator. For example, 24 untrimmed
            // rows of 80 need 24 * 80 + 23 * 2 = 1966, so a buffer must give room of at least
            // 1967.
            uint room = *length;
            *length = (uint)text.Length;
            // Nothing is copied unless the room also covers the terminator. A null buffer only
            // reports the needed length.
            if (buffer != null && room > (uint)text.Length)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    // The narrow form writes one byte per unit, and units above 255 become '?'.
                    if (wide)
                    {
                        buffer[i] = text[i];
                    }
                    else
                    {
                        ((byte*)buffer)[i] = (byte)(text[i] < 256 ? text[i] : '?');
                    }
                }
                if (wide)
                {
                    buffer[text.Length] = 0;
                }
                else
                {
                    ((byte*)buffer)[text.Length] = 0;
                }
            }
        }
        finally
        {
            LeaveCriticalSectionNative((_RTL_CRITICAL_SECTION*)(((byte*)state) + 4));
        }
    }

    public static unsafe void ReadText(TerminalState* state, void* buffer, uint* length)
    {
        ReadUnits(state, (ushort*)buffer, length, 0, false, false);
    }

    public static unsafe void ReadWideText(TerminalState* state, ushort* buffer, uint* length)
    {
        ReadUnits(state, buffer, length, 0, false, true);
    }

    public static unsafe void ReadTextWithFlag(TerminalState* state, void* buffer, uint* length, int flag)
    {
        ReadUnits(state, (ushort*)buffer, length, flag, false, false);
    }

    public static unsafe void ReadWideTextWithFlag(TerminalState* state, ushort* buffer, uint* length, int flag)
    {
        ReadUnits(state, buffer, length, flag, false, true);
    }

    /// <summary>
    /// The selected text; *selected is set to 1 while a selection is shown.
    /// </summary>
    public static unsafe void ReadTextRange(TerminalState* state, sbyte* buffer, uint* length, uint* selected)
    {
        *selected = (uint)*Field(state, 7140);
        // Selection reads force trimming with the selection flag. The flag is returned before
        // reading so callers can tell an empty selection from none.
        ReadUnits(state, (ushort*)buffer, length, 1, true, false);
    }

    public static unsafe void ReadWideTextRange(TerminalState* state, ushort* buffer, uint* length, uint* selected)
    {
        *selected = (uint)*Field(state, 7140);
        ReadUnits(state, buffer, length, 1, true, true);
    }

    /// <summary>
    /// Starts (0), extends (1) or ends (2) the selection at a point of the window.
    /// </summary>
    public static unsafe void SelectAt(TerminalState* state, int step, int x, int y)
    {
        int line = *Field(state, 7172) + System.Math.Max(0, System.Math.Min(*Field(state, 7112), y / System.Math.Max(1, *Field(state, CellHeightField))));
        int column = System.Math.Max(0, System.Math.Min(*Field(state, 7116), x / System.Math.Max(1, CellWidth(state))));
        // Step 0 sets the anchor and hides the selection. Steps 1 and 2 both move the end and show
        // it.
        if (step == 0)
        {
            ClearSelection(state);
            *Field(state, 7140) = 0;
            *Field(state, 7176) = line;
            *Field(state, 7180) = column;
        }
        else
        {
            *Field(state, 7140) = 1;
            *Field(state, 7184) = line;
            *Field(state, 7188) = column;
            RefreshCaretVisibility(state);
        }
    }

    public static unsafe void ClearSelection(TerminalState* state)
    {
        RefreshCaretVisibility(state);
    }

    /// <summary>
    /// A scroll message's first parameter: 0 line up, 1 line down, 2 page up, 3 page down, 4/5
    /// thumb to the position in the high word, 6 top, 7 bottom. Moves the first shown line.
    /// </summary>
    public static unsafe void HandleVerticalScroll(TerminalState* state, uint command, int unused)
    {
        // The moves start from the first shown line at 7172, and a page is the number of screen
        // rows.
        int first = *Field(state, 7172);
        int page = *Field(state, 7112) + 1;
        switch (command & 0xFFFF)
        {
            case 0: first--; break;
            case 1: first++; break;
            case 2: first -= page; break;
            case 3: first += page; break;
            case 4: case 5: first = (int)(command >> 16); break;
            case 6: first = 0; break;
            case 7: first = *Field(state, HistoryCountField); break;
        }
        // Only the lower bound is applied here. Negative results become 0 before SetFirstShownLine
        // runs.
        SetFirstShownLine(state, (uint)System.Math.Max(0, first));
    }

    /// <summary>
    /// The bytes a key sends, handed to the owner's DispatchKeyPress. Flag 0x10000 marks a typed
    /// character; otherwise keyCode is a virtual key. Returns 1 when bytes were sent.
    /// </summary>
    public static unsafe int HandleKey(TerminalState* state, uint keyCode, int flags)
    {
        string sequence = null;
        bool vt52 = *Field(state, 7148) == 1;
        bool application = *Field(state, CursorKeysField) != 0;
        bool keypad = *Field(state, KeyPadField) != 0;
        // A typed character is sent as itself, unless the key press before it already sent a
        // sequence.
        if ((flags & 0x10000) != 0)
        {
            // The suppression lasts for one character message only.
            if (*Field(state, SuppressCharField) != 0)
            {
                *Field(state, SuppressCharField) = 0;
                return 0;
            }
            // Enter sends CR, or CR LF in new line mode, and Backspace sends DEL.
            sequence = keyCode == 13 ? (*Field(state, NewLineField) != 0 ? "\r\n" : "\r") : keyCode == 8 ? "\x7f" : ((char)keyCode).ToString();
        }
        else
        {
            *Field(state, SuppressCharField) = 0;
            // Cursor keys send ESC [ normally, ESC O in application cursor mode and a bare ESC in
            // VT52. The keypad prefix is ESC ? in VT52 and ESC O otherwise.
            string prefix = vt52 ? "\x1b" : application ? "\x1bO" : "\x1b[";
            string pad = vt52 ? "\x1b?" : "\x1bO";
            // The virtual keys Left, Up, Right and Down (37..40) map to D, A, C and B. For
            // example, Up in application mode sends ESC O A.
            if (keyCode >= 37 && keyCode <= 40)
            {
                sequence = prefix + "DACB"[(int)keyCode - 37];
            }
            else if (keyCode >= 112 && keyCode <= 115)
            {
                // F1..F4 send P..S after ESC O, or after ESC in VT52.
                sequence = (vt52 ? "\x1b" : "\x1bO") + "PQRS"[(int)keyCode - 112];
            }
            else if (keyCode >= 116 && keyCode <= 123 && !vt52)
            {
                // F5..F12 send ESC [ n ~ with n from 15 to 24, skipping 16 and 22. These keys send
                // nothing in VT52.
                sequence = "\x1b[" + new[] { 15, 17, 18, 19, 20, 21, 23, 24 }[keyCode - 116] + "~";
            }
            else if (!vt52 && (keyCode == 36 || keyCode == 45 || keyCode == 46 || keyCode == 35 || keyCode == 33 || keyCode == 34))
            {
                // Home, Insert, Delete, End, Page Up and Page Down send ESC [ 1 ~ through ESC [ 6
                // ~ in that order, and nothing in VT52.
                sequence = "\x1b[" + (keyCode == 36 ? 1 : keyCode == 45 ? 2 : keyCode == 46 ? 3 : keyCode == 35 ? 4 : keyCode == 33 ? 5 : 6) + "~";
            }
            else if (keypad && keyCode >= 96 && keyCode <= 105)
            {
                // In application keypad mode, numpad digits send p..y. For example, numpad 5 (101)
                // sends ESC O u.
                sequence = pad + (char)('p' + keyCode - 96);
            }
            else if (keypad && (keyCode == 107 || keyCode == 109 || keyCode == 110))
            {
                sequence = pad + (keyCode == 107 ? 'l' : keyCode == 109 ? 'm' : 'n');
            }
            if (sequence != null)
            {
                // The character message that follows this key is not sent again.
                *Field(state, SuppressCharField) = 1;
            }
        }
        if (sequence == null)
        {
            return 0;
        }
        byte* bytes = stackalloc byte[sequence.Length];
        for (int i = 0; i < sequence.Length; i++)
        {
            // Sequences go out as single bytes, and any unit above 255 becomes '?'.
            bytes[i] = (byte)(sequence[i] < 256 ? sequence[i] : '?');
        }
        if (Owner(state) != null)
        {
            DispatchKeyPress(Owner(state), bytes, (uint)sequence.Length);
        }
        // The result is 1 whenever a sequence was made, even when there is no owner to take the
        // bytes.
        return 1;
    }
}
