internal partial class Module
{
    /// <summary>
    /// Enumerates font families through NativeStandIn.Gdi.EnumFontFamilies and adapts each
    /// callback. The record is cast to tagENUMLOGFONTEXA*, the second callback argument is always
    /// null, and the caller's p3 is passed through as the last argument. The device context p0, the
    /// LOGFONT filter p1 and the flags p4 are never read, so every family the enumerator reports
    /// reaches p2. The return value is whatever the enumerator returns.
    /// </summary>
    public static unsafe int EnumFontFamiliesExA(DeviceContext* p0, tagLOGFONTA* p1, FontEnumProc p2, int p3, uint p4) => NativeStandIn.Gdi.EnumFontFamilies((record, type) => p2((tagENUMLOGFONTEXA*)record, null, type, p3));

    /// <summary>
    /// Deletes a GDI object by truncating its pointer to an int id and passing it to
    /// NativeStandIn.Gdi.Delete. ReleaseDcNative, DeleteDcNative and EndPaintNative send device
    /// contexts through the same Delete call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int DeleteObjectNative(void* p0) => NativeStandIn.Gdi.Delete((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int CombineRegions(RegionHandle* p0, RegionHandle* p1, RegionHandle* p2, int p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe RegionHandle* CreateRectRegion(tagRECT* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe RegionHandle* CreateRectRegionFromCoords(int p0, int p1, int p2, int p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ShowWindowState(WindowHandle* p0, int p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SelectClipRegion(DeviceContext* p0, RegionHandle* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetClipRegion(DeviceContext* p0, RegionHandle* p1);

    /// <summary>
    /// Gets an int device context id for the window from NativeStandIn.Gdi.WindowDc and returns it
    /// as a pointer. DisposeBrushes pairs this call with ReleaseDcNative, which deletes that id.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe DeviceContext* GetWindowDeviceContext(WindowHandle* p0) => (DeviceContext*)NativeStandIn.Gdi.WindowDc((int)p0);

    /// <summary>
    /// Selects object p1 into device context p0 and returns the Select result as a pointer. The
    /// callers here discard that result, so nothing restores the previously selected object.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void* SelectGdiObject(DeviceContext* p0, void* p1) => (void*)NativeStandIn.Gdi.Select((int)p0, (int)p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetWindowRectangle(WindowHandle* p0, tagRECT* p1);

    /// <summary>
    /// Destroys the window id. WriteTextBytes and WriteTextChars call it when posting their
    /// notification message fails.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int DestroyWindowHandle(WindowHandle* p0) => NativeStandIn.User.Destroy((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int GetLastErrorCode();

    /// <summary>
    /// Posts message p1 with parameters p2 and p3 to the window id. WriteTextBytes and
    /// WriteTextChars treat a result of 0 as failure and then destroy the window.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int PostMessageNative(WindowHandle* p0, uint p1, uint p2, int p3) => NativeStandIn.User.Post((int)p0, p1, p2, p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int TranslateMessageNative(tagMSG* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetMessageNative(tagMSG* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int PeekMessageNative(tagMSG* p0, WindowHandle* p1, uint p2, uint p3, uint p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe WindowHandle* GetParentWindow(WindowHandle* p0);

    /// <summary>
    /// Calls the same Exists check as IsWindowNative. It therefore reports whether the window id
    /// exists and reads no separate enabled state.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int IsWindowEnabledNative(WindowHandle* p0) => NativeStandIn.User.Exists((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ScreenToClientPoint(WindowHandle* p0, tagPOINT* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetCursorPosition(tagPOINT* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SetRegionRectangle(RegionHandle* p0, int p1, int p2, int p3, int p4);

    /// <summary>
    /// Forwards the window id, the message and both parameters to NativeStandIn.User.Send, and
    /// returns its int result unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int SendMessageNative(WindowHandle* p0, uint p1, uint p2, int p3) => NativeStandIn.User.Send((int)p0, p1, p2, p3);

    /// <summary>
    /// Measures a zero-terminated byte string by finding the terminator with FindChar(p0, 0) and
    /// subtracting the start pointer. For an empty string the terminator is at p0, so the length is
    /// 0. ParseHexString uses this length to set its starting digit weight.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe uint StrLenNative(sbyte* p0) => (uint)(NativeStandIn.Kernel.FindChar(p0, 0) - p0);

    /// <summary>
    /// Leaves the section that EnterCriticalSectionNative entered. SynchronizedSleep calls the two
    /// back to back on the same section.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void LeaveCriticalSectionNative(_RTL_CRITICAL_SECTION* p0) => NativeStandIn.Kernel.LeaveSection(p0);

    /// <summary>
    /// Returns only once the calling thread holds the section. SynchronizedSleep relies on this to
    /// wait until any current holder has let go.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void EnterCriticalSectionNative(_RTL_CRITICAL_SECTION* p0) => NativeStandIn.Kernel.EnterSection(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static void SleepNative(uint p0) => NativeStandIn.Kernel.Sleep(p0);

    /// <summary>
    /// Tests whether the window id exists. The color setters, SetReverseVideoFlag,
    /// RefreshCaretVisibility and DisposeBrushes check it first, so they never ask a window that is
    /// gone, or was never created, to repaint or give up a DC.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int IsWindowNative(WindowHandle* p0) => NativeStandIn.User.Exists((int)p0);

    /// <summary>
    /// Forwards the window, scroll bar p1 and position p2. The fourth argument is accepted but not
    /// passed on, so the value a caller gives for it has no effect.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int SetScrollPosNative(WindowHandle* p0, int p1, int p2, int p3) => NativeStandIn.User.SetScrollPosition((int)p0, p1, p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ScrollWindowNative(WindowHandle* p0, int p1, int p2, tagRECT* p3, tagRECT* p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int InvalidateRegionNative(WindowHandle* p0, tagRECT* p1, RegionHandle* p2, uint p3);

    /// <summary>
    /// Invalidates the whole window id. The rectangle p1 and the erase flag p2 are not passed on;
    /// the callers below pass null for the rectangle anyway, which asks for the full area.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int InvalidateRectNative(WindowHandle* p0, tagRECT* p1, int p2) => NativeStandIn.User.Invalidate((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int UpdateWindowNative(WindowHandle* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ShowWindowNative(WindowHandle* p0, int p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint GetTickCountNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int CloseHandleNative(uint p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int CopyMemoryNative(void* p0, void* p1, uint p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void ClearMemoryNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint GetCurrentThreadIdNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int MultiByteToWideNative(uint p0, uint p1, sbyte* p2, int p3, ushort* p4, int p5);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* LocalAllocNative(uint p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe WindowHandle* GetFocusWindow();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SetBkModeNative(DeviceContext* p0, int p1);

    /// <summary>
    /// Builds a font from six LOGFONT fields only: face name, height, width, weight, and the italic
    /// and underline bytes. Any nonzero italic or underline byte counts as set. The face name is
    /// read up to its first zero byte, and all other fields are ignored.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe HFONT__* CreateFontIndirectNative(tagLOGFONTA* p0) => (HFONT__*)NativeStandIn.Gdi.CreateFont(new string(p0->lfFaceName), p0->lfHeight, p0->lfWidth, p0->lfWeight, p0->lfItalic != 0, p0->lfUnderline != 0);

    /// <summary>
    /// Releases the window DC by deleting the device context id p1. The window argument is not
    /// used. DisposeBrushes uses GetWindowDeviceContext and this call as a pair.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int ReleaseDcNative(WindowHandle* p0, DeviceContext* p1) => NativeStandIn.Gdi.Delete((int)p1);

    /// <summary>
    /// Frees p0 through NativeStandIn.Kernel.GlobalFree. DisposeUnmanaged and DisposeState pass
    /// their own object here when bit 0 of their flags is set.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void GlobalFreeNative(void* p0) => NativeStandIn.Kernel.GlobalFree(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void* GlobalAllocNative(uint p0) => NativeStandIn.Kernel.GlobalAlloc(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int WriteProcessDataNative(void* p0, int p1, void* p2);

    /// <summary>
    /// Draws text at (p1, p2) from a string of exactly p4 UTF-16 units starting at p3. The text
    /// therefore needs no terminator, but the buffer must hold at least p4 units.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int TextOutWideNative(DeviceContext* p0, int p1, int p2, ushort* p3, int p4) => NativeStandIn.Gdi.TextOut((int)p0, p1, p2, new string((char*)p3, 0, p4));

    /// <summary>
    /// Fills only tmHeight and tmAveCharWidth of the metrics structure. Every other field keeps
    /// whatever the caller left there, so callers should read only these two.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int GetTextMetricsNative(DeviceContext* p0, tagTEXTMETRICA* p1) => NativeStandIn.Gdi.TextMetrics((int)p0, out p1->tmHeight, out p1->tmAveCharWidth);

    /// <summary>
    /// Sets the text background color on the device context and returns the Gdi call's result.
    /// SetBackgroundBrush calls it after storing the new background brush.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe uint SetTextBackColorNative(DeviceContext* p0, uint p1) => NativeStandIn.Gdi.SetBackColor((int)p0, p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetLocaleInfoNative(sbyte* p0, sbyte* p1, uint p2, uint* p3, uint* p4, uint* p5, 
        sbyte* p6, uint p7);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe WindowHandle* GetAncestorWindow(WindowHandle* p0);

    /// <summary>
    /// Moves and sizes the window using p1 through p4. The repaint flag p5 is not forwarded.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int MoveWindowNative(WindowHandle* p0, int p1, int p2, int p3, int p4, int p5) => NativeStandIn.User.Move((int)p0, p1, p2, p3, p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SetWindowTextNative(WindowHandle* p0, ushort* p1, ushort* p2, uint p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int DeleteFileNative(byte* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetFileAttributesNative(byte* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int GetSystemMetricNative(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SetCurrentDirectoryNative(sbyte* p0);

    /// <summary>
    /// Returns a stock object id as an int. SetForegroundBrush and SetBackgroundBrush select stock
    /// object 5, and DisposeBrushes selects stock object 11, to take their own objects out of a
    /// device context before deleting them.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static int GetStockObjectNative(int p0) => NativeStandIn.Gdi.StockObject(p0);

    /// <summary>
    /// Returns a pointer to the first byte equal to p1 in the string at p0. StrLenNative uses it
    /// with 0 to find the terminator.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe sbyte* FindCharNative(sbyte* p0, int p1) => NativeStandIn.Kernel.FindChar(p0, p1);

    /// <summary>
    /// Returns the key state as a short. DispatchFunctionKey treats a negative value, meaning the
    /// high bit is set, for key 17 as the alternate branch.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static short GetKeyStateNative(int p0) => NativeStandIn.User.KeyState(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int GetVirtualKeyNative(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe HFONT__* CreateFontNative(int p0, int p1, int p2, int p3, int p4, uint p5, uint p6, 
        uint p7, uint p8, uint p9, uint p10, uint p11, uint p12, sbyte* p13);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int SetTimerNative(WindowHandle* p0, int p1) => NativeStandIn.User.SetTimer((int)p0, p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int DestroyCaretNative(WindowHandle* p0) => NativeStandIn.User.DestroyCaret((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int CloseFileNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ReadFileNative(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* CreateFileNative(sbyte* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, 
        void* p6);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint SizeofResourceNative(HINSTANCE__* p0, ResourceInfo* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe sbyte* StrCatNative(sbyte* p0, sbyte* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint GetStringLengthNative(sbyte* p0, uint p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* LockResourceNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* LoadResourceNative(HINSTANCE__* p0, ResourceInfo* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe ResourceInfo* FindResourceNative(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe HINSTANCE__* LoadLibraryNative(sbyte* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe byte* StrChrANative(byte* p0, byte* p1);

    /// <summary>
    /// Reads a profile string into buffer p3, which holds p4 bytes. The section and key pointers p0
    /// and p1 are always turned into strings, so they must not be null. A null default p2 is passed
    /// on as null instead of being read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe uint GetPrivateProfileStringNative(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3, uint p4) => NativeStandIn.Printer.ProfileString(new string(p0), new string(p1), p2 == null ? null : new string(p2), p3, p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe sbyte* StrRChrNative(sbyte* p0, sbyte* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int RemoveDirectoryNative(sbyte* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* GetModuleHandleNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* OpenProcessNative(uint p0, uint p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ReadConsoleNative(uint p0, sbyte* p1, uint p2, byte* p3, uint p4, uint* p5, uint* p6);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetVersionExNative(_OSVERSIONINFOA* p0);

    /// <summary>
    /// Deletes a device context through the same Gdi.Delete call that DeleteObjectNative uses.
    /// ReleaseResources calls it for the printer DC held at state offset 1268.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int DeleteDcNative(DeviceContext* p0) => NativeStandIn.Gdi.Delete((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SaveDcNative(DeviceContext* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int DrawTextNative(DeviceContext* p0, int p1, int p2, sbyte* p3, int p4, int p5, int* p6, 
        int p7);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ExtTextOutNative(DeviceContext* p0, int p1, int p2, sbyte* p3, int p4, sbyte* p5);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetEnvironmentNative(void* p0, void* p1, uint p2, uint* p3);

    /// <summary>
    /// Ends the current page on the printer DC. ReleaseResources calls this before EndDocNative,
    /// never after.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int EndPageNative(DeviceContext* p0) => NativeStandIn.Printer.EndPage((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetPdaInfoNative(tagPDA* p0);

    /// <summary>
    /// Creates a printer device context from p0 and p1. Each is turned into a string, or passed as
    /// null when its pointer is null. p2 and the device mode p3 are not forwarded. CreatePrinterDc
    /// passes its driver name as p0 and its device name as p1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe DeviceContext* CreateDcNative(sbyte* p0, sbyte* p1, sbyte* p2, _devicemodeA* p3) => (DeviceContext*)NativeStandIn.Printer.CreateDc(p0 == null ? null : new string(p0), p1 == null ? null : new string(p1));

    /// <summary>
    /// Ends the print document on the DC. It is the second of the two ending calls in
    /// ReleaseResources.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int EndDocNative(DeviceContext* p0) => NativeStandIn.Printer.EndDocument((int)p0);

    /// <summary>
    /// Draws text at (p1, p2) from a string built from exactly p4 bytes starting at p3, so no
    /// terminator is needed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int TextOutNative(DeviceContext* p0, int p1, int p2, sbyte* p3, int p4) => NativeStandIn.Gdi.TextOut((int)p0, p1, p2, new string(p3, 0, p4));

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetThreadNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ResumeThreadNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe sbyte* StrRStrNative(sbyte* p0, sbyte* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int DrawTextWideNative(DeviceContext* p0, int p1, int p2, ushort* p3, int p4, int p5, int* p6, 
        int p7);

    /// <summary>
    /// Starts a document on the printer DC. The DOCINFO structure p1 is not forwarded.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int StartDocNative(DeviceContext* p0, _DOCINFOA* p1) => NativeStandIn.Printer.StartDocument((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int DrawEscapeNative(DeviceContext* p0, int p1, int p2, sbyte* p3, void* p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint GetPrivateDataNative(void* p0, uint p1, byte* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int OpenPrinterNative(sbyte* p0, void** p1, _PRINTER_DEFAULTSA* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int CloseKeyNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* GetCurrentProcessNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe HICON__* LoadIconNative(HINSTANCE__* p0, sbyte* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe HICON__* CopyIconNative(HICON__* p0);

    /// <summary>
    /// Sets the text color on the DC. SetForegroundBrush passes it the same resolved color it used
    /// for the new foreground brush.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe uint SetTextColorNative(DeviceContext* p0, uint p1) => NativeStandIn.Gdi.SetTextColor((int)p0, p1);

    /// <summary>
    /// Creates a solid brush of color p0 and returns its id as a pointer. SetForegroundBrush and
    /// SetBackgroundBrush store the result in the state, after deleting the brush that was stored
    /// before.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe HBRUSH__* CreateSolidBrushNative(uint p0) => (HBRUSH__*)NativeStandIn.Gdi.CreateBrush(p0);

    /// <summary>
    /// Looks up system color index p0. The brush setters and ApplyCellColors call it with the low
    /// 16 bits of a color whose top bit is set.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static uint GetSysColorNative(int p0) => NativeStandIn.User.SystemColor(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* GetSysIconNative(int p0);

    /// <summary>
    /// Returns p1 unchanged and does not touch the device context. SetBackgroundBrush uses this
    /// return value as the brush color, so the brush gets exactly the color it was given.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe uint SetBkColorNative(DeviceContext* p0, uint p1) => p1;

    /// <summary>
    /// Forwards only nMin, nMax and nPage from the scroll info, with nPage narrowed to int. fMask,
    /// nPos and the redraw flag p3 are not read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int SetScrollInfoNative(WindowHandle* p0, int p1, tagSCROLLINFO* p2) => NativeStandIn.User.SetScrollInfo((int)p0, p1, p2->nMin, p2->nMax, (int)p2->nPage);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetScrollRangeNative(WindowHandle* p0, int p1, int* p2, int* p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int FormatMessageNative(uint p0, uint p1, ushort* p2, int p3, sbyte* p4, int p5, sbyte* p6, 
        int* p7);

    /// <summary>
    /// Creates a caret of width p2 and height p3 for the window. The bitmap p1 is not forwarded.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int CreateCaretNative(WindowHandle* p0, HBITMAP__* p1, int p2, int p3) => NativeStandIn.User.CreateCaret((int)p0, p2, p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int MulDivNative(int p0, int p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int GetCodePageNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe WindowHandle* GetForegroundWindowNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void InitializeCriticalSectionNative(_RTL_CRITICAL_SECTION* p0) => NativeStandIn.Kernel.DeleteSection(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetModuleFileNameWNative(ushort* p0, HINSTANCE__* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int IsValidLocaleNative(sbyte* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* GlobalLockNative(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int GetScrollInfoNative(WindowHandle* p0, int p1, tagSCROLLINFO* p2, int p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe HBITMAP__* CreateCompatibleBitmapNative(DeviceContext* p0, int p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int IsRectEmptyNative(tagRECT* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int WritePrivateProfileNative(sbyte* p0, sbyte* p1);

    /// <summary>
    /// Creates a window from five of the inputs: class name p1, style p3, the values p6 and p7,
    /// parent p8 and creation parameter p11. The extended style, window name, p4, p5, menu and
    /// instance are dropped. CreateTerminalWindow passes its TerminalState as p11.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe WindowHandle* CreateWindowExNative(uint p0, ushort* p1, ushort* p2, uint p3, int p4, int p5, int p6, 
        int p7, WindowHandle* p8, HMENU__* p9, HINSTANCE__* p10, void* p11) => (WindowHandle*)NativeStandIn.User.CreateWindow(new string((char*)p1), p3, p6, p7, (int)p8, p11);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int BitBltNative(DeviceContext* p0, int p1, int p2, int p3, int p4, DeviceContext* p5, int p6, 
        int p7, uint p8);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ExtTextOutWideNative(DeviceContext* p0, int p1, int p2, uint p3, tagRECT* p4, ushort* p5, 
        uint p6, int* p7);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int MoveToExNative(DeviceContext* p0, int p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SetBrushOriginNative(DeviceContext* p0, int p1, int p2, tagPOINT* p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe HPEN__* ExtCreatePenNative(uint p0, uint p1, tagLOGBRUSH* p2, uint p3, uint* p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint GetTextColorNative(DeviceContext* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int DrawRectangleNative(tagRECT* p0, int p1, int p2, int p3, int p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe DeviceContext* CreateCompatibleDcNative(DeviceContext* p0);

    /// <summary>
    /// Fills the rectangle with brush p2, passing left, top, right and bottom as separate values.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int FillRectWithBrushNative(DeviceContext* p0, tagRECT* p1, HBRUSH__* p2) => NativeStandIn.Gdi.FillRectangle((int)p0, p1->left, p1->top, p1->right, p1->bottom, (int)p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe ushort* StrCpyWNative(ushort* p0, ushort* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe sbyte* StrNCpyNative(sbyte* p0, sbyte* p1, uint p2);

    /// <summary>
    /// Ends painting by deleting the DC that BeginPaintNative stored in p1-&gt;hdc. The same
    /// tagPAINTSTRUCT must therefore be passed to both calls.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int EndPaintNative(WindowHandle* p0, tagPAINTSTRUCT* p1) => NativeStandIn.Gdi.Delete((int)p1->hdc);

    /// <summary>
    /// Gets a paint DC for the window, stores it in p1-&gt;hdc and returns that same value.
    /// EndPaintNative later deletes exactly what was stored.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe DeviceContext* BeginPaintNative(WindowHandle* p0, tagPAINTSTRUCT* p1) => p1->hdc = (DeviceContext*)NativeStandIn.Gdi.BeginPaint((int)p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe WindowHandle* SetActiveWindowNative(WindowHandle* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SetWindowStyleNative(WindowHandle* p0, uint p1, uint p2, int p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint GetCaretBlinkTimeNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int SetCaretPosNative(WindowHandle* p0, int p1, int p2) => NativeStandIn.User.SetCaretPosition((int)p0, p1, p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe int SetCaretVisibleNative(WindowHandle* p0, int p1) => NativeStandIn.User.ShowCaret((int)p0, p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe void DeleteCriticalSectionNative(_RTL_CRITICAL_SECTION* p0) => NativeStandIn.Kernel.DeleteSection(p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int RemoveFontResourceNative(sbyte* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void OutputDebugStringNative(sbyte* p0);

    /// <summary>
    /// Registers a window class from its name and window procedure only, with the procedure pointer
    /// passed as an IntPtr. The other class fields are ignored, and the returned id is narrowed to
    /// ushort.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | 
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static unsafe ushort RegisterClassWNative(tagWNDCLASSW* p0) => NativeStandIn.User.RegisterClass(new string((char*)p0->lpszClassName), (System.IntPtr)p0->lpfnWndProc);


    /// <summary>
    /// Returns System.Math.Pow unchanged, so NaN and infinity follow its rules; for example,
    /// PowerOf(2, 10) is 1024. ParseHexString calls Math.Pow directly rather than this method.
    /// </summary>
    public static double PowerOf(double value, double exponent)
    {
        return System.Math.Pow(value, exponent);
    }

    /// <summary>
    /// Converts a zero-terminated hexadecimal string to an int. Digit weights are powers of 16
    /// counted down from the string's length, minus 1. For example, with a length
    /// of 2, "1F" gives 16*1 + 1*15 = 31.
    /// </summary>
    public static unsafe int ParseHexString(TerminalState* state, sbyte* text)
    {
        int result = 0;
        // For an empty string the length is 0 and position starts at -1, but the loop below never
        // runs, so that value is never used.
        int position = (int)StrLenNative(text) - 1;
        sbyte* current = text;
        sbyte digit = *text;
        // An empty string skips the loop and returns 0.
        if (digit != 0)
        {
            do
            {
                // Math.Pow works in double and the cast truncates to int. With eight characters or
                // fewer every weight fits, the largest being 16^7 = 268435456.
                int weight = (int)System.Math.Pow(16, position);
                // '0' matches no branch and adds nothing, which is what its zero term would add
                // anyway. Any other character outside 0-9, A-F and a-f is skipped the same way but
                // still uses up a digit place, so "1G" gives 16*1 = 16, not 1.
                if (digit >= '1' && digit <= '9')
                {
                    result = (weight * (digit - '0')) + result;
                }
                else if (digit >= 'A' && digit <= 'F')
                {
                    result = (weight * (digit - 'A' + 10)) + result;
                }
                else if (digit >= 'a' && digit <= 'f')
                {
                    result = (weight * (digit - 'a' + 10)) + result;
                }
                // position drops once per character, matched or not, which keeps each weight tied
                // to the character's place in the string.
                position = position - 1;
                current++;
                digit = *current;
            }
            while (digit != 0);
        }
        return result;
    }

    /// <summary>
    /// Maps a palette index to a packed color. Indexes 0 to 6 give 0, 0xFF0000, 0x00FF00, 0xFFFF00,
    /// 0x0000FF, 0xFF00FF and 0x00FFFF; every other index, negative ones included, gives 0xFFFFFF.
    /// These are the values ApplyCellColors uses for foreground fields 1 to 8 (field 1 without bit
    /// 17), so index n here matches field n+1 there. The state pointer is not read.
    /// </summary>
    public static unsafe uint ColorFromIndex(TerminalState* state, int index)
    {
        switch (index)
        {
            case 0:
                return 0;

            case 1:
                return 16711680;

            case 2:
                return 65280;

            case 3:
                return 16776960;

            case 4:
                return 255;

            case 5:
                return 16711935;

            case 6:
                return 65535;

            default:
                return 16777215;
        }
    }

    public static unsafe void SynchronizedSleep(TerminalState* state)
    {
        // The terminal window handle lives at state offset 7204. Whether that window exists
        // decides between a short wait that also syncs on the section and a plain 2000 wait.
        if (IsWindowNative((WindowHandle*)(*((int*)(((byte*)state) + 7204)))) != 0)
        {
            SleepNative(400);
            // Entering and at once leaving the critical section at state offset 4 holds nothing.
            // It only makes this thread wait until any other thread holding the section has let
            // go.
            _RTL_CRITICAL_SECTION* section = (_RTL_CRITICAL_SECTION*)(((byte*)state) + 4);
            EnterCriticalSectionNative(section);
            LeaveCriticalSectionNative(section);
        }
        else
        {
            SleepNative(2000);
        }
    }

    /// <summary>
    /// Adds offset to the cursor column at 7128 with no range check. The uint is cast to int, so
    /// 4294967295 moves one column left. The third parameter is not read. UpdateCaret runs
    /// afterwards so the caret follows the new column.
    /// </summary>
    public static unsafe void MoveCursorColumn(TerminalState* state, uint offset, int unused)
    {
        *((int*)(((byte*)state) + 7128)) = *((int*)(((byte*)state) + 7128)) + ((int)offset);
        UpdateCaret(state);
    }

    /// <summary>
    /// Sets scroll bar 1 of the terminal window to the first-shown-line value at 7084 plus row; it
    /// invalidates nothing itself. The final 1 is dropped by SetScrollPosNative.
    /// CreateTerminalWindow calls it with row 0 to bring the bar in line with 7084.
    /// </summary>
    public static unsafe void InvalidateRows(TerminalState* state, int row)
    {
        SetScrollPosNative((WindowHandle*)(*((int*)(((byte*)state) + 7204))), 1, (*((int*)(((byte*)state) + 7084))) + row, 1);
    }

    /// <summary>
    /// Writes the zero-based column from 7128 and row from 7132. The output order is column then
    /// row, the reverse of SetCursorCoordinates' parameters.
    /// </summary>
    public static unsafe void GetCursorCoordinates(TerminalState* state, int* column, int* row)
    {
        *column = *((int*)(((byte*)state) + 7128));
        *row = *((int*)(((byte*)state) + 7132));
    }

    /// <summary>
    /// Moves the cursor to a zero-based row and column. A row past the last row index at 7112 makes
    /// the whole call do nothing: both coordinates and the caret stay as they are. A column past
    /// the last column index at 7116 is clamped, so with 7116 = 79, column 100 becomes 79. Negative
    /// values are not checked.
    /// </summary>
    public static unsafe void SetCursorCoordinates(TerminalState* state, int row, int column)
    {
        if (row <= *((int*)(((byte*)state) + 7112)))
        {
            *((int*)(((byte*)state) + 7132)) = row;
            int lastColumn = *((int*)(((byte*)state) + 7116));
            if (column > lastColumn)
            {
                column = lastColumn;
            }
            *((int*)(((byte*)state) + 7128)) = column;
            // UpdateCaret runs only on this accepted path, after both coordinates are stored.
            UpdateCaret(state);
        }
    }

    /// <summary>
    /// Always releases the object through ReleaseUnmanaged, and also frees its memory when bit 0 of
    /// flags is set. With flags 0 only the release happens and the block stays with the caller. The
    /// same pointer value is returned either way, so after a freeing call it must not be
    /// dereferenced.
    /// </summary>
    public static unsafe void* DisposeUnmanaged(CUnmanagedPowerVt* control, uint flags)
    {
        ReleaseUnmanaged(control);
        if ((flags & 1) != 0)
        {
            GlobalFreeNative(control);
        }
        return control;
    }

    /// <summary>
    /// Same pattern for a TerminalState. ReleaseState always runs before GlobalFreeNative, so the
    /// state's resources are released while its memory is still valid.
    /// </summary>
    public static unsafe void* DisposeState(TerminalState* state, uint flags)
    {
        ReleaseState(state);
        if ((flags & 1) != 0)
        {
            GlobalFreeNative(state);
        }
        return state;
    }

    /// <summary>
    /// The CPowerVt object keeps its TerminalState pointer as a 32-bit value at offset 4. This
    /// method and the forwarders below read that slot and pass the state to the state-based method
    /// of the same purpose; here, window creation under parent.
    /// </summary>
    public static unsafe WindowHandle* AttachWindow(CPowerVt* control, WindowHandle* parent)
    {
        return CreateTerminalWindow((TerminalState*)(*((int*)(((byte*)control) + 4))), parent);
    }

    /// <summary>
    /// Forwards bytes to WriteTextBytes, which ignores them unless the state's flag at 7048 is set.
    /// </summary>
    public static unsafe void WriteBytes(CPowerVt* control, byte* data, uint length)
    {
        WriteTextBytes((TerminalState*)(*((int*)(((byte*)control) + 4))), data, length);
    }

    /// <summary>
    /// Forwards UTF-16 units to WriteTextChars, which applies the same 7048 gate and selection
    /// reset as the byte path.
    /// </summary>
    public static unsafe void WriteChars(CPowerVt* control, ushort* data, uint length)
    {
        WriteTextChars((TerminalState*)(*((int*)(((byte*)control) + 4))), data, length);
    }

    /// <summary>
    /// The call binds to the TerminalState* overload because of its first argument's type, so it
    /// does not recurse into this method.
    /// </summary>
    public static unsafe uint GetOption(CPowerVt* control, int option)
    {
        return GetOption((TerminalState*)(*((int*)(((byte*)control) + 4))), option);
    }

    /// <summary>
    /// Passes buffer as void* and the in/out length pointer to ReadText unchanged.
    /// </summary>
    public static unsafe void QueryString(CPowerVt* control, sbyte* buffer, uint* length)
    {
        ReadText((TerminalState*)(*((int*)(((byte*)control) + 4))), ((void*)buffer), length);
    }

    /// <summary>
    /// Returns the type code GetTerminalType derives from the state's single-bit value at 7148.
    /// </summary>
    public static unsafe int GetTerminalType(CPowerVt* control)
    {
        return GetTerminalType((TerminalState*)(*((int*)(((byte*)control) + 4))));
    }

    /// <summary>
    /// Passes the UTF-16 buffer and the in/out length pointer to ReadWideText unchanged.
    /// </summary>
    public static unsafe void QueryWideString(CPowerVt* control, ushort* buffer, uint* length)
    {
        ReadWideText((TerminalState*)(*((int*)(((byte*)control) + 4))), buffer, length);
    }

    /// <summary>
    /// Returns SetOption's result for the state. ApplyTerminalOption calls this overload through a
    /// CUnmanagedPowerVt cast, so that type must keep the state pointer at the same offset 4.
    /// </summary>
    public static unsafe int SetOption(CPowerVt* control, int option, uint value)
    {
        return SetOption((TerminalState*)(*((int*)(((byte*)control) + 4))), option, value);
    }

    public static unsafe void GetStatusOutput(CPowerVt* control, int option, uint value, int* result)
    {
    }

    public static unsafe void ReadFlagsStub(CPowerVt* control, uint* keyCode, uint* modifiers, int repeated)
    {
    }

    public static unsafe void SetColorComponents(CPowerVt* control, ushort first, ushort second, ushort third, ushort fourth)
    {
    }

    public static unsafe void FillWideBuffer(CPowerVt* control, ushort* data, uint length)
    {
    }

    public static unsafe void FillByteBuffer(CPowerVt* control, byte* data, uint length, int flag)
    {
    }

    public static unsafe void QueryStringWithFlag(CPowerVt* control, sbyte* buffer, uint* length, int flag)
    {
        ReadTextWithFlag((TerminalState*)(*((int*)(((byte*)control) + 4))), ((void*)buffer), length, flag);
    }

    public static unsafe void QueryWideStringWithFlag(CPowerVt* control, ushort* buffer, uint* length, int flag)
    {
        ReadWideTextWithFlag((TerminalState*)(*((int*)(((byte*)control) + 4))), buffer, length, flag);
    }

    /// <summary>
    /// Returns the raw pointer stored at state offset 7108, reinterpreted as uint**.
    /// </summary>
    public static unsafe uint** GetNativeBufferPointer(CPowerVt* control)
    {
        return GetBufferPointer((TerminalState*)(*((int*)(((byte*)control) + 4))));
    }

    /// <summary>
    /// Returns the ushort product GetSelectionArea computes from the four selection bounds.
    /// </summary>
    public static unsafe ushort GetSelectionArea(CPowerVt* control)
    {
        return GetSelectionArea((TerminalState*)(*((int*)(((byte*)control) + 4))));
    }

    /// <summary>
    /// Passes start and end through by pointer, so ReadWideTextRange can both read and update them.
    /// </summary>
    public static unsafe void QueryWideRange(CPowerVt* control, ushort* buffer, uint* start, uint* end)
    {
        ReadWideTextRange((TerminalState*)(*((int*)(((byte*)control) + 4))), buffer, start, end);
    }

    public static unsafe void QueryStringRange(CPowerVt* control, sbyte* buffer, uint* start, uint* end)
    {
        ReadTextRange((TerminalState*)(*((int*)(((byte*)control) + 4))), buffer, start, end);
    }

    /// <summary>
    /// Stores value at state offset 7192 without any check.
    /// </summary>
    public static unsafe void SetLineCount(CPowerVt* control, int value)
    {
        SetLineCount((TerminalState*)(*((int*)(((byte*)control) + 4))), value);
    }

    /// <summary>
    /// Stores value at state offset 7172. GetTopLine reads the same slot back.
    /// </summary>
    public static unsafe void SetTopLine(CPowerVt* control, int value)
    {
        SetTopLine((TerminalState*)(*((int*)(((byte*)control) + 4))), value);
    }

    public static unsafe int GetTopLine(CPowerVt* control)
    {
        return GetTopLine((TerminalState*)(*((int*)(((byte*)control) + 4))));
    }

    /// <summary>
    /// Reinterprets both strings as byte pointers and returns StrChrANative's result as sbyte*. No
    /// bytes are copied or converted.
    /// </summary>
    public static unsafe sbyte* FindStringNative(sbyte* text, sbyte* search)
    {
        return ((sbyte*)(StrChrANative(((byte*)text), ((byte*)search))));
    }

    public static unsafe ushort TranslateKeyCode(TerminalState* state, uint keyData)
    {
        ushort result;
        // Only the low 16 bits of keyData form the code. Any code of 32 or less, including 0,
        // becomes 32.
        ushort code = ((ushort)(keyData));
        if (code > 32)
        {
            result = code;
        }
        else
        {
            result = 32;
        }
        // Bit 20 (1048576) turns on remapping of codes 106 to 120. Without it, the code is
        // returned as clamped above.
        if ((keyData & 1048576) != 0)
        {
            // Offsets 0-4 and 10-13 (codes 106-110 and 116-119) become 43 ('+'), offsets 5-9
            // (codes 111-115) become 45 ('-'), and offset 14 (code 120) becomes 124 ('|'). Other
            // codes, including 32 from the clamp, fall through unchanged. Example: keyData 1048576
            // + 112 gives offset 6 and returns 45.
            switch (result - 106)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 10:
                case 11:
                case 12:
                case 13:
                    result = 43;
                    break;

                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    result = 45;
                    break;

                case 14:
                    result = 124;
                    break;
            }
        }
        return result;
    }

    public static unsafe int CreatePrinterDc(TerminalState* state, sbyte* device, sbyte* driver)
    {
        // Both names must be non-null. Otherwise the method returns 0 without touching the printer
        // DC slot at 1268.
        if (device != null && driver != null)
        {
            // The driver name goes first and the device name second. The result is stored at 1268
            // even when it is 0, so the slot always holds the latest attempt, which
            // ReleaseResources later reads.
            int printerDc = (int)CreateDcNative(driver, device, null, null);
            *((int*)(((byte*)state) + 1268)) = printerDc;
            int result;
            if (printerDc != 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 for 0 and 0 for any other value; for example, 5 gives 0. The device context is not
    /// read.
    /// </summary>
    public static unsafe int InvertBooleanFlag(DeviceContext* dc, int value)
    {
        int result;
        if (value == 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    public static unsafe void ReleaseResources(TerminalState* state)
    {
        // The page and the document are ended only when the flag at 7020 is 0 and the flag at 6280
        // is nonzero. EndPage has to come before EndDoc, and that is the order used.
        if ((*((int*)(((byte*)state) + 7020))) == 0 && (*((int*)(((byte*)state) + 6280))) != 0)
        {
            EndPageNative((DeviceContext*)(*((int*)(((byte*)state) + 1268))));
            EndDocNative((DeviceContext*)(*((int*)(((byte*)state) + 1268))));
        }
        int printerDc = (*((int*)(((byte*)state) + 1268)));
        if (printerDc != 0)
        {
            // Any printer device context is deleted here before the slot is zeroed.
            DeleteDcNative((DeviceContext*)printerDc);
        }
        // The font at 1272 is deleted whether or not a printer DC existed. Zeroing both slots
        // afterwards stops a later call from deleting the same DC or font a second time.
        uint font = ((uint)(*((int*)(((byte*)state) + 1272))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        *((int*)(((byte*)state) + 1272)) = 0;
        *((int*)(((byte*)state) + 1268)) = 0;
    }

    public static unsafe int IsNameAvailable(sbyte* name)
    {
        return 1;
    }

    public static unsafe int IsPathAvailable(sbyte* path)
    {
        return 1;
    }

    public static unsafe int CanCloseWindow(WindowHandle* window, int first, int second)
    {
        return 1;
    }

    public static unsafe void NotifyWindowClosed(WindowHandle* window)
    {
    }

    /// <summary>
    /// Does not touch the caret itself. It only asks for a full repaint of the terminal window, and
    /// only when that window exists.
    /// </summary>
    public static unsafe void RefreshCaretVisibility(TerminalState* state)
    {
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        if (IsWindowNative(window) != 0)
        {
            InvalidateRectNative(window, null, 0);
        }
    }

    public static unsafe WindowHandle* CreateTerminalWindow(TerminalState* state, WindowHandle* parent)
    {
        // The TerminalState goes in as the creation parameter. Of the other values, only the class
        // name, style 1345323008, the values -2147483648 and 0, and parent are forwarded by
        // CreateWindowExNative. The handle the call returns is discarded.
        CreateWindowExNative(128, TerminalClassName, null, 1345323008, 0, 0, -2147483648, 0, parent, null, ModuleInstance, state);
        // The value at state offset 28 is applied right after creation. InvalidateRows(state, 0)
        // then sets scroll bar 1 to the first-shown-line value.
        ApplyDisplaySetting(state, (*((int*)(((byte*)state) + 28))));
        InvalidateRows(state, 0);
        // The handle comes from slot 7204, not from the create call. This relies on the slot
        // having been filled by the time creation returns; otherwise whatever the slot held before
        // is returned.
        return (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
    }

    /// <summary>
    /// Takes a one-based column and keeps the current row, so SetCursorColumn(state, 1) moves to
    /// column 0. A column past the last index is clamped by SetCursorCoordinates.
    /// </summary>
    public static unsafe void SetCursorColumn(TerminalState* state, int column)
    {
        SetCursorCoordinates(state, (*((int*)(((byte*)state) + 7132))), column - 1);
    }

    /// <summary>
    /// Takes a one-based row and keeps the current column. A row whose zero-based value exceeds the
    /// limit at 7112 is ignored: with 7112 = 23, row 25 does nothing, while row 24 moves to index
    /// 23.
    /// </summary>
    public static unsafe void SetCursorRow(TerminalState* state, int row)
    {
        SetCursorCoordinates(state, row - 1, (*((int*)(((byte*)state) + 7128))));
    }

    /// <summary>
    /// Sets the first shown line and passes the current last row (7112) and last column (7116)
    /// unchanged into SetScreenGeometry. The uint is cast to int, so values above 2147483647 arrive
    /// as negative numbers.
    /// </summary>
    public static unsafe void SetFirstShownLine(TerminalState* state, uint value)
    {
        SetScreenGeometry(state, ((int)(value)), (*((int*)(((byte*)state) + 7112))), (*((int*)(((byte*)state) + 7116))));
    }

    /// <summary>
    /// Stores the default foreground at 1208 and asks for a full repaint only when the window
    /// exists. The color takes effect on the next paint through ApplyCellColors, not here; a value
    /// with the top bit set is resolved there as a system color index.
    /// </summary>
    public static unsafe void SetForegroundColor(TerminalState* state, uint color)
    {
        *((int*)(((byte*)state) + 1208)) = ((int)(color));
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        if (IsWindowNative(window) != 0)
        {
            InvalidateRectNative(window, null, 0);
        }
    }

    public static unsafe void SetForegroundBrush(TerminalState* state, uint color, DeviceContext* dc)
    {
        // Stock object 5 is selected into dc before the old brush at 1300 is deleted, so the DC no
        // longer holds the brush being deleted.
        if ((*((int*)(((byte*)state) + 1300))) != 0)
        {
            SelectGdiObject(dc, (void*)GetStockObjectNative(5));
            DeleteObjectNative((void*)(*((int*)(((byte*)state) + 1300))));
        }
        // A color with the top bit set is a system color index in its low 16 bits. For example,
        // 0x80000005 becomes GetSysColorNative(5).
        if ((color & 2147483648u) != 0)
        {
            color = GetSysColorNative((ushort)color);
        }
        *((int*)(((byte*)state) + 1300)) = (int)CreateSolidBrushNative(color);
        // The resolved color, not the value passed in, goes to both the new brush and the DC's
        // text color.
        SetTextColorNative(dc, color);
    }

    /// <summary>
    /// Same steps as SetForegroundColor, for the default background at 1212. ApplyCellColors also
    /// compares a cell's background against this value to decide whether to dim it.
    /// </summary>
    public static unsafe void SetBackgroundColor(TerminalState* state, uint color)
    {
        *((int*)(((byte*)state) + 1212)) = ((int)(color));
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        if (IsWindowNative(window) != 0)
        {
            InvalidateRectNative(window, null, 0);
        }
    }

    public static unsafe void SetBackgroundBrush(TerminalState* state, uint color, DeviceContext* dc)
    {
        // Mirrors SetForegroundBrush for the background brush at 1304. Stock object 5 is selected
        // first so the old brush is not selected in dc when it is deleted.
        if ((*((int*)(((byte*)state) + 1304))) != 0)
        {
            SelectGdiObject(dc, (void*)GetStockObjectNative(5));
            DeleteObjectNative((void*)(*((int*)(((byte*)state) + 1304))));
        }
        if ((color & 2147483648u) != 0)
        {
            color = GetSysColorNative((ushort)color);
        }
        *((int*)(((byte*)state) + 1304)) = (int)CreateSolidBrushNative(SetBkColorNative(dc, color));
        // SetBkColorNative returned the color unchanged, so the stored brush and the text
        // background get the same resolved color.
        SetTextBackColorNative(dc, color);
    }

    /// <summary>
    /// Stores the highlight color at 1216. ApplyCellColors uses it as the foreground of cells that
    /// have bit 17 set and no foreground index.
    /// </summary>
    public static unsafe void SetHighlightColor(TerminalState* state, uint color)
    {
        *((int*)(((byte*)state) + 1216)) = ((int)(color));
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        if (IsWindowNative(window) != 0)
        {
            InvalidateRectNative(window, null, 0);
        }
    }

    public static unsafe void SetReverseVideoFlag(TerminalState* state, int reverse)
    {
        // The flag at 1260 is written, and a repaint requested, only when the value changes, so
        // setting the same value twice causes no repaint. ApplyCellColors XORs this flag with each
        // cell's reverse bit.
        if (reverse != (*((int*)(((byte*)state) + 1260))))
        {
            *((int*)(((byte*)state) + 1260)) = reverse;
            WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
            if (IsWindowNative(window) != 0)
            {
                InvalidateRectNative(window, null, 0);
            }
        }
    }

    /// <summary>
    /// Caps rows at MaximumRows and passes rows - 1 to SetScreenGeometry as the last row index. For
    /// example, 25 rows gives last index 24, and 0 rows gives -1, since there is no lower bound.
    /// The first shown line and last column pass through unchanged.
    /// </summary>
    public static unsafe void SetVisibleRowCount(TerminalState* state, int rows)
    {
        if (rows >= MaximumRows)
        {
            rows = MaximumRows;
        }
        SetScreenGeometry(state, (*((int*)(((byte*)state) + 7084))), rows - 1, (*((int*)(((byte*)state) + 7116))));
    }

    public static unsafe int DispatchFunctionKey(TerminalState* state, uint keyCode, int flags)
    {
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        // Key codes 33 to 40 map to cases 0 to 7 and become messages posted to the terminal
        // window. Those codes return 0, while every other code goes to HandleKey, whose result is
        // returned.
        switch (((int)(keyCode)) - 33)
        {
            case 0:
                // Cases 0, 1, 2, 3, 5 and 7 post message 277 with parameter 2, 3, 7, 6, 0 and 1
                // respectively. Cases 4 and 6 post message 276 instead.
                PostMessageNative(window, 277, 2, 0);
                break;

            case 1:
                PostMessageNative(window, 277, 3, 0);
                break;

            case 2:
                PostMessageNative(window, 277, 7, 0);
                break;

            case 3:
                PostMessageNative(window, 277, 6, 0);
                break;

            case 4:
                // A negative key state for key 17 picks parameter 2 here (3 for case 6); otherwise
                // 0 (1 for case 6). For example, code 37 posts 276 with 2 rather than 0 while that
                // state is negative.
                if (GetKeyStateNative(17) < 0)
                {
                    PostMessageNative(window, 276, 2, 0);
                }
                else
                {
                    PostMessageNative(window, 276, 0, 0);
                }
                break;

            case 5:
                PostMessageNative(window, 277, 0, 0);
                break;

            case 6:
                if (GetKeyStateNative(17) < 0)
                {
                    PostMessageNative(window, 276, 3, 0);
                }
                else
                {
                    PostMessageNative(window, 276, 1, 0);
                }
                break;

            case 7:
                PostMessageNative(window, 277, 1, 0);
                break;

            default:
                return HandleKey(state, keyCode, flags);

        }
        return 0;
    }

    public static unsafe void CopyStringBounded(TerminalState* state, sbyte* destination, sbyte* source, uint size)
    {
        uint count = 0;
        // An empty source copies nothing and goes straight to writing the terminator at index 0.
        if (*source != 0)
        {
            sbyte* current = source;
            // Copies at most size bytes and stops right after the last nonzero byte before the
            // source terminator. The terminator itself is written separately below.
            while (count < size)
            {
                destination[count] = *current;
                count = count + 1;
                current++;
                if (*current == 0)
                {
                    break;
                }
            }
        }
        // The terminator goes at min(count, size - 1). With size 4 and source "abcdef", four bytes
        // are copied and the terminator overwrites index 3, leaving "abc". With source "ab" it
        // lands at index 2. size must be at least 1: for 0, size - 1 wraps to 4294967295 and index
        // 0 is still written.
        uint last = size - 1;
        uint end;
        if (count < last)
        {
            end = count;
        }
        else
        {
            end = last;
        }
        destination[end] = 0;
    }

    public static unsafe void RefreshScrollBars(TerminalState* state)
    {
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        // Both branches set scroll bar 0 to the value at 7068. They differ only in the fourth
        // argument, which SetScrollPosNative does not forward, so the flag at 7080 does not change
        // the result.
        if ((*((int*)(((byte*)state) + 7080))) == 0)
        {
            SetScrollPosNative(window, 0, (*((int*)(((byte*)state) + 7068))), (*((int*)(((byte*)state) + 7072))));
        }
        else
        {
            SetScrollPosNative(window, 0, (*((int*)(((byte*)state) + 7068))), 2);
        }
    }

    public static unsafe void SelectCellFont(TerminalState* state, uint alternate, uint attributes, uint lineStyle, int* width, int* height, DeviceContext* dc)
    {
        void* font;
        // Bits 22 and 23 of lineStyle (mask 12582912) pick the size group: both bits set, exactly
        // one set, or neither.
        uint size = lineStyle & 12582912u;
        // alternate picks between two font sets stored in ten int slots from 1576 to 1612. In the
        // alternate set, bit 19 of attributes (524288) matters only when neither size bit is set.
        // In the normal set it picks a second font in every size group.
        if (alternate != 0)
        {
            if (size == 12582912u)
            {
                font = (void*)(*((int*)(((byte*)state) + 1588)));
            }
            else if (size != 0)
            {
                font = (void*)(*((int*)(((byte*)state) + 1596)));
            }
            else if ((attributes & 524288) != 0)
            {
                font = (void*)(*((int*)(((byte*)state) + 1604)));
            }
            else
            {
                font = (void*)(*((int*)(((byte*)state) + 1580)));
            }
        }
        else
        {
            // Example: alternate 0, lineStyle 4194304 (bit 22 only) and attributes 524288 take the
            // one-bit branch and select the font at 1608.
            if (size == 12582912u)
            {
                if ((attributes & 524288) != 0)
                {
                    font = (void*)(*((int*)(((byte*)state) + 1612)));
                }
                else
                {
                    font = (void*)(*((int*)(((byte*)state) + 1584)));
                }
            }
            else if (size != 0)
            {
                if ((attributes & 524288) != 0)
                {
                    font = (void*)(*((int*)(((byte*)state) + 1608)));
                }
                else
                {
                    font = (void*)(*((int*)(((byte*)state) + 1592)));
                }
            }
            else if ((attributes & 524288) != 0)
            {
                font = (void*)(*((int*)(((byte*)state) + 1600)));
            }
            else
            {
                font = (void*)(*((int*)(((byte*)state) + 1576)));
            }
        }
        *width = GetFontCellWidth(state, font);
        *height = GetFontCellHeight(state, font);
        // Width and height come from the chosen font before it is selected into dc. A slot that
        // holds 0 is measured and selected as is.
        SelectGdiObject(dc, font);
    }

    public static unsafe void ApplyCellColors(TerminalState* state, uint attributes, DeviceContext* dc)
    {
        uint foreground = 0;
        uint background = 0;
        // Bits 24-27 of attributes hold the foreground index. Index 1 gives 0, or 8421504 when bit
        // 17 is set. Indexes 2 to 8 give the colors ColorFromIndex returns for 1 to 7. Indexes 9
        // to 15 match no case and leave foreground at 0.
        uint foregroundIndex = attributes & 251658240u;
        if (foregroundIndex != 0)
        {
            switch (foregroundIndex)
            {
                case 16777216:
                    if ((attributes & 131072u) == 0)
                    {
                        foreground = 0;
                    }
                    else
                    {
                        foreground = 8421504;
                    }
                    break;

                case 33554432:
                    foreground = 16711680;
                    break;

                case 50331648:
                    foreground = 65280;
                    break;

                case 67108864:
                    foreground = 16776960;
                    break;

                case 83886080:
                    foreground = 255;
                    break;

                case 100663296:
                    foreground = 16711935;
                    break;

                case 117440512:
                    foreground = 65535;
                    break;

                case 134217728:
                    foreground = 16777215;
                    break;
            }
        }
        else if ((attributes & 131072u) != 0)
        {
            // With no foreground index, bit 17 picks the highlight color at 1216; without it, the
            // default foreground at 1208 is used.
            foreground = ((uint)(*((int*)(((byte*)state) + 1216))));
        }
        else
        {
            foreground = ((uint)(*((int*)(((byte*)state) + 1208))));
        }
        // Only the foreground is resolved from a system color index here. A stored default
        // background with the top bit set is left as is and resolved later by SetBackgroundBrush.
        if ((foreground & 2147483648u) != 0)
        {
            foreground = GetSysColorNative((ushort)foreground);
        }
        // Bits 28-31 hold the background index. Index 1 gives 0, and indexes 2 to 8 give the same
        // seven colors as the foreground, index 8 (mask value 2147483648) giving 16777215. Index 0
        // uses the default background at 1212, and indexes 9 to 15 leave the background at 0.
        uint backgroundIndex = attributes & 4026531840u;
        if (backgroundIndex != 0)
        {
            switch (backgroundIndex)
            {
                case 268435456:
                    background = 0;
                    break;

                case 536870912:
                    background = 16711680;
                    break;

                case 805306368:
                    background = 65280;
                    break;

                case 1073741824:
                    background = 16776960;
                    break;

                case 1342177280:
                    background = 255;
                    break;

                case 1610612736:
                    background = 16711935;
                    break;

                case 1879048192:
                    background = 65535;
                    break;

                case 2147483648:
                    background = 16777215;
                    break;
            }
        }
        else
        {
            background = ((uint)(*((int*)(((byte*)state) + 1212))));
        }
        uint reverseAttribute = attributes & 65536u;
        // The cell's reverse bit 16 and the global flag at 1260 combine by XOR. Exactly one of
        // them set swaps text and background; both set cancel out.
        bool reversed = (reverseAttribute == 0) != ((*((int*)(((byte*)state) + 1260))) == 0);
        uint text;
        uint back;
        if (reversed)
        {
            text = background;
            back = foreground;
        }
        else
        {
            text = foreground;
            back = background;
        }
        float dimFactor = *((float*)(((byte*)state) + 6744));
        // Without bit 17 the text is dimmed: each channel is multiplied by the float at 6744,
        // truncated and masked to a byte. With factor 0.5, text 0x00FF8040 becomes 0x007F4020.
        if ((attributes & 131072u) == 0)
        {
            text = (((((uint)((byte)(text >> 16) * dimFactor)) & 255u) << 8 | (((uint)((byte)(text >> 8) * dimFactor)) & 255u)) << 8) | (((uint)((byte)text * dimFactor)) & 255u);
        }
        // Blink styling applies only when bit 18 is set in the cell and the flag at 6740 is
        // nonzero. The cell's own reverse bit, not the combined reversed value, decides whether
        // the background or the text is adjusted.
        if ((attributes & 262144u) != 0 && (*((int*)(((byte*)state) + 6740))) != 0)
        {
            float blinkFactor = *((float*)(((byte*)state) + 6748));
            if (reverseAttribute != 0)
            {
                // A zero color becomes 2105376 (0x202020) so there is something to brighten. A
                // color whose three channels sum below 128 has each channel doubled, capped at
                // 255. Any other color is scaled by the float at 6748.
                if (back == 0)
                {
                    back = 2105376;
                }
                else
                {
                    byte green = ((byte)(((ushort)(back)) >> 8));
                    byte blue = ((byte)(back >> 16));
                    byte red = ((byte)(back));
                    if ((red + blue + green) < 128)
                    {
                        int newRed = red * 2;
                        if (255 < newRed)
                        {
                            newRed = 255;
                        }
                        int newGreen = green * 2;
                        if (255 < newGreen)
                        {
                            newGreen = 255;
                        }
                        int newBlue = blue * 2;
                        if (255 < newBlue)
                        {
                            newBlue = 255;
                        }
                        // Example: back 0x00102030 has channels 0x30, 0x20 and 0x10 summing to 96,
                        // so each doubles and back becomes 0x00204060.
                        back = ((((uint)((byte)newBlue)) << 8 | ((byte)newGreen)) << 8) | ((byte)newRed);
                    }
                    else
                    {
                        // Example: back 0x00404040 sums to 192, so with a factor of 0.75 at 6748
                        // each channel becomes 48 and back becomes 0x00303030.
                        back = (((((uint)(blue * blinkFactor)) & 255u) << 8 | (((uint)(green * blinkFactor)) & 255u)) << 8) | (((uint)(red * blinkFactor)) & 255u);
                    }
                }
            }
            else if (text == 0)
            {
                text = 2105376;
            }
            else
            {
                byte green = ((byte)(((ushort)(text)) >> 8));
                byte blue = ((byte)(text >> 16));
                byte red = ((byte)(text));
                if ((red + green + blue) < 128)
                {
                    int newRed = red * 2;
                    if (255 < newRed)
                    {
                        newRed = 255;
                    }
                    int newGreen = green * 2;
                    if (255 < newGreen)
                    {
                        newGreen = 255;
                    }
                    int newBlue = blue * 2;
                    if (255 < newBlue)
                    {
                        newBlue = 255;
                    }
                    text = ((((uint)((byte)newBlue)) << 8 | ((byte)newGreen)) << 8) | ((byte)newRed);
                }
                else
                {
                    // Same rules as the background branch, applied to the text color. The channels
                    // are rebuilt with blue back in bits 16-23 and red in the low byte.
                    text = (((((uint)(blue * blinkFactor)) & 255u) << 8 | (((uint)(green * blinkFactor)) & 255u)) << 8) | (((uint)(red * blinkFactor)) & 255u);
                }
            }
        }
        int defaultBack;
        if (reversed)
        {
            // The reference default is the default foreground at 1208 when the cell is reversed,
            // because in the default case the swap moved that color into back; otherwise it is the
            // default background at 1212.
            defaultBack = *((int*)(((byte*)state) + 1208));
        }
        else
        {
            defaultBack = *((int*)(((byte*)state) + 1212));
        }
        // Only a background that differs from that default is dimmed by the factor at 6744, and
        // bit 17 plays no part in this step. A cell showing the default background therefore keeps
        // it exactly.
        if (((int)(back)) != defaultBack)
        {
            back = (((((uint)((byte)(back >> 16) * dimFactor)) & 255u) << 8 | (((uint)((byte)(back >> 8) * dimFactor)) & 255u)) << 8) | (((uint)((byte)back * dimFactor)) & 255u);
        }
        // The background brush is set before the foreground brush. Each call replaces, and
        // deletes, the brush stored before it at 1304 or 1300.
        SetBackgroundBrush(state, back, dc);
        SetForegroundBrush(state, text, dc);
    }

    public static unsafe void DisposeBrushes(TerminalState* state)
    {
        // When the window exists, stock object 11 is selected into one of its DCs, and that DC is
        // released before any font is deleted. The ten nonzero font slots from 1576 to 1612 are
        // then deleted, and the slots keep their values afterwards.
        WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
        if (IsWindowNative(window) != 0)
        {
            DeviceContext* dc = GetWindowDeviceContext(window);
            SelectGdiObject(dc, (void*)GetStockObjectNative(11));
            ReleaseDcNative(window, dc);
        }
        uint font = ((uint)(*((int*)(((byte*)state) + 1576))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1584))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1592))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1580))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1588))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1596))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1600))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1604))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1612))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
        font = ((uint)(*((int*)(((byte*)state) + 1608))));
        if (font != 0)
        {
            DeleteObjectNative((void*)font);
        }
    }

    public static unsafe void WriteTextBytes(TerminalState* state, byte* data, uint length)
    {
        // Output is dropped entirely while the flag at 7048 is 0.
        if ((*((int*)(((byte*)state) + 7048))) != 0)
        {
            // PrepareOutput runs once, before the first write that gets past the gate; the flag at
            // 1244 records that it has run.
            if ((*((int*)(((byte*)state) + 1244))) == 0)
            {
                PrepareOutput(state);
                *((int*)(((byte*)state) + 1244)) = 1;
            }
            // Incoming text ends any active selection. ClearSelection runs and the four selection
            // bounds at 7176 to 7188 are zeroed, so GetSelectionArea then returns 0.
            if ((*((int*)(((byte*)state) + 7140))) != 0)
            {
                ClearSelection(state);
                *((int*)(((byte*)state) + 7140)) = 0;
                *((int*)(((byte*)state) + 7180)) = 0;
                *((int*)(((byte*)state) + 7188)) = 0;
                *((int*)(((byte*)state) + 7184)) = 0;
                *((int*)(((byte*)state) + 7176)) = 0;
            }
            WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
            IsWindowEnabledNative(window);
            // ProcessText gets the bytes before the window is notified.
            ProcessText(state, data, length);
            // Message 1025 is posted to the window only after the text has been processed. If
            // posting returns 0, the window is destroyed.
            if (PostMessageNative(window, 1025, 0, 0) == 0)
            {
                DestroyWindowHandle(window);
            }
        }
    }

    public static unsafe void WriteTextChars(TerminalState* state, ushort* data, uint length)
    {
        if ((*((int*)(((byte*)state) + 7048))) != 0)
        {
            if ((*((int*)(((byte*)state) + 1244))) == 0)
            {
                PrepareOutput(state);
                *((int*)(((byte*)state) + 1244)) = 1;
            }
            if ((*((int*)(((byte*)state) + 7140))) != 0)
            {
                ClearSelection(state);
                *((int*)(((byte*)state) + 7140)) = 0;
                *((int*)(((byte*)state) + 7180)) = 0;
                *((int*)(((byte*)state) + 7188)) = 0;
                *((int*)(((byte*)state) + 7184)) = 0;
                *((int*)(((byte*)state) + 7176)) = 0;
            }
            WindowHandle* window = (WindowHandle*)(*((int*)(((byte*)state) + 7204)));
            IsWindowEnabledNative(window);
            // Same steps as WriteTextBytes for UTF-16 input. The ushort* argument picks the
            // matching ProcessText overload.
            ProcessText(state, data, length);
            if (PostMessageNative(window, 1025, 0, 0) == 0)
            {
                DestroyWindowHandle(window);
            }
        }
    }

    public static unsafe int GetTerminalType(TerminalState* state)
    {
        // Maps the single-bit value at 7148 to a type code: 1 gives 2, 2 gives 3, 4 gives 4, 8
        // gives 5, 16 gives 45 and 32 gives 46. Any other value, including 0 or a two-bit value
        // such as 3, gives 1. The possible results 1 to 5, 45 and 46 are the same numbers
        // ApplyTerminalOption treats as terminal type options.
        switch ((*((int*)(((byte*)state) + 7148))) - 1)
        {
            case 0:
                return 2;

            case 1:
                return 3;

            case 3:
                return 4;

            case 7:
                return 5;

            case 15:
                return 45;

            case 31:
                return 46;
        }
        return 1;
    }

    public static unsafe uint** GetBufferPointer(TerminalState* state)
    {
        return (uint**)(*((int*)(((byte*)state) + 7108)));
    }

    public static unsafe ushort GetSelectionArea(TerminalState* state)
    {
        // Returns (|7188 - 7180| + 2) * |7176 - 7184| truncated to ushort. For example, 7176 = 2,
        // 7184 = 5, 7180 = 10 and 7188 = 4 give 3 * 8 = 24. Equal values at 7176 and 7184 give 0
        // whatever the other pair holds.
        int rows = System.Math.Abs((*((int*)(((byte*)state) + 7176))) - (*((int*)(((byte*)state) + 7184))));
        return ((ushort)(((System.Math.Abs((*((int*)(((byte*)state) + 7188))) - (*((int*)(((byte*)state) + 7180)))) + 2) * rows)));
    }

    public static unsafe void SetLineCount(TerminalState* state, int count)
    {
        *((int*)(((byte*)state) + 7192)) = count;
    }

    public static unsafe void ScrollToLine(TerminalState* state, int position)
    {
        // Packs position into the high word and 4 into the low word before calling
        // HandleVerticalScroll. For example, 300 gives 19660804 (0x012C0004). The ushort cast
        // keeps only the low 16 bits, so 65536 arrives as 0.
        HandleVerticalScroll(state, (((uint)((ushort)position)) << 16) | 4u, 0);
    }

    public static unsafe void SetTopLine(TerminalState* state, int line)
    {
        *((int*)(((byte*)state) + 7172)) = line;
    }

    public static unsafe int GetTopLine(TerminalState* state)
    {
        // Returns the value SetTopLine stored at 7172, unchanged.
        return (*((int*)(((byte*)state) + 7172)));
    }

    public static unsafe void ApplyTerminalOption(CUnmanagedPowerVt* control, int option, uint value, int* handled)
    {
        *handled = 1;
        // handled is set to 1 before any check, so the caller sees the option as handled even when
        // nothing changes. Only a value different from the current one, or any value for option
        // 15, is stored and announced. Option 15 is thus always reapplied and always raises
        // OnScreenSizeChanged.
        if (GetOption(((CPowerVt*)control), option) != value || option == 15)
        {
            SetOption(((CPowerVt*)control), option, value);
            // The managed terminal's GCHandle sits at offset 8 of the control object.
            // DispatchKeyDown, DispatchKeyPress and DispatchLine read the same slot.
            TerminalHandle* terminal = (TerminalHandle*)(((byte*)control) + 8);
            // Events fire after SetOption, so a handler that reads the option sees the new value.
            // Options 1-5, 45 and 46 raise OnTerminalTypeChanged; 6 and 29 raise OnPrintChanged;
            // 15 and 33 raise OnScreenSizeChanged. Options 7, 8, 19, 23, 24, 25, 27, 35 and 40
            // each raise their own event, and all other options are stored without an event.
            switch (option - 1)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 44:
                case 45:
                    GetTerminal(terminal).OnTerminalTypeChanged(new System.EventArgs());
                    break;

                case 5:
                case 28:
                    GetTerminal(terminal).OnPrintChanged(new System.EventArgs());
                    break;

                case 6:
                    GetTerminal(terminal).OnAutoRepeatChanged(new System.EventArgs());
                    break;

                case 7:
                    GetTerminal(terminal).OnAutoWrapChanged(new System.EventArgs());
                    break;

                case 14:
                case 32:
                    GetTerminal(terminal).OnScreenSizeChanged(new System.EventArgs());
                    break;

                case 18:
                    GetTerminal(terminal).OnCursorKeysChanged(new System.EventArgs());
                    break;

                case 22:
                    GetTerminal(terminal).OnInverseChanged(new System.EventArgs());
                    break;

                case 23:
                    GetTerminal(terminal).OnKeyPadChanged(new System.EventArgs());
                    break;

                case 24:
                    GetTerminal(terminal).OnNewLineChanged(new System.EventArgs());
                    break;

                case 26:
                    GetTerminal(terminal).OnLocalEchoChanged(new System.EventArgs());
                    break;

                case 34:
                    GetTerminal(terminal).OnScrollTypeChanged(new System.EventArgs());
                    break;

                case 39:
                    GetTerminal(terminal).OnTabsChanged(new System.EventArgs());
                    break;
            }
        }
    }

    public static unsafe void DispatchKeyDown(CUnmanagedPowerVt* control, uint* keyCode, uint* modifierFlags, int repeated)
    {
        // The key code becomes the base Keys value, and modifier bits 1, 2 and 4 add Shift,
        // Control and Alt. For example, code 65 with modifiers 3 gives Keys.A | Shift | Control.
        System.Windows.Forms.Keys keyData = (System.Windows.Forms.Keys)(*keyCode);
        uint modifiers = *modifierFlags;
        if ((modifiers & 1) != 0)
        {
            keyData = (keyData | System.Windows.Forms.Keys.Shift);
        }
        if ((modifiers & 2) != 0)
        {
            keyData = (keyData | System.Windows.Forms.Keys.Control);
        }
        if ((modifiers & 4) != 0)
        {
            keyData = (keyData | System.Windows.Forms.Keys.Alt);
        }
        Dart.PowerTCP.Emulation.VtKeyEventArgs args = new Dart.PowerTCP.Emulation.VtKeyEventArgs(keyData, repeated != 0);
        // Reads the GCHandle that BindTerminal stored at offset 8 and casts its target to Vt. This
        // needs BindTerminal to have run and UnbindTerminal not yet.
        System.IntPtr pointer = new System.IntPtr((*((int*)(((byte*)control) + 8))));
        System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle)(pointer));
        ((Dart.PowerTCP.Emulation.Vt)(handle.Target)).OnKeyDown(args);
        // A handler that sets Handled makes this method write 0 back through keyCode, so the
        // caller sees the key as consumed.
        if (args.Handled)
        {
            *keyCode = 0;
        }
    }

    public static unsafe void DispatchKeyPress(CUnmanagedPowerVt* control, byte* data, uint length)
    {
        // When option 27 (the one ApplyTerminalOption announces with OnLocalEchoChanged) is 0, the
        // bytes are written to the terminal before OnVtKeyPress is raised. Otherwise only the
        // event is raised.
        if (GetOption(((CPowerVt*)control), 27) == 0)
        {
            WriteBytes(((CPowerVt*)control), data, length);
        }
        System.IntPtr pointer = new System.IntPtr((*((int*)(((byte*)control) + 8))));
        System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle)(pointer));
        ((Dart.PowerTCP.Emulation.Vt)(handle.Target)).OnVtKeyPress(new Dart.PowerTCP.Emulation.DataEventArgs(data, length));
    }

    public static unsafe void DispatchLine(CUnmanagedPowerVt* control, ushort* text, uint length)
    {
        // Raises OnLine for length UTF-16 units starting at text, through the same offset-8 handle
        // lookup as DispatchKeyDown.
        System.IntPtr pointer = new System.IntPtr((*((int*)(((byte*)control) + 8))));
        System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle)(pointer));
        ((Dart.PowerTCP.Emulation.Vt)(handle.Target)).OnLine(new Dart.PowerTCP.Emulation.LineEventArgs(text, length));
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static unsafe TerminalHandle* BindTerminal(TerminalHandle* handle, Dart.PowerTCP.Emulation.Vt terminal)
    {
        // A normal GCHandle keeps the Vt object alive until UnbindTerminal frees it. Without that
        // call, the object is never collected.
        System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.Alloc(terminal);
        // The handle value is stored in 32 bits; IntPtr.ToInt32 throws OverflowException if the
        // value does not fit. The method returns the same handle pointer it was given.
        System.IntPtr pointer = ((System.IntPtr)(gcHandle));
        *((int*)handle) = pointer.ToInt32();
        return handle;
    }

    public static unsafe void UnbindTerminal(TerminalHandle* handle)
    {
        // Must be called exactly once per BindTerminal. A second call reads 0, and converting a
        // zero IntPtr to GCHandle throws InvalidOperationException.
        System.IntPtr pointer = new System.IntPtr(*((int*)handle));
        System.Runtime.InteropServices.GCHandle gcHandle = ((System.Runtime.InteropServices.GCHandle)(pointer));
        gcHandle.Free();
        *((int*)handle) = 0;
    }

    public static unsafe Dart.PowerTCP.Emulation.Vt GetTerminal(TerminalHandle* handle)
    {
        // Reads the slot without checking for 0 and returns the handle's Target as a Vt.
        // ApplyTerminalOption calls this once for each event it raises.
        System.IntPtr pointer = new System.IntPtr(*((int*)handle));
        System.Runtime.InteropServices.GCHandle gcHandle = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Dart.PowerTCP.Emulation.Vt)(gcHandle.Target));
    }
}
