using System;

/// <summary>
/// Callback that receives pointers to ANSI font enumeration records; returning nonzero is expected
/// to continue enumeration.
/// </summary>
internal unsafe delegate Int32 FontEnumProc( tagENUMLOGFONTEXA *pelfe, tagNEWTEXTMETRICEXA *lpntme, UInt32 FontType, Int32 lParam );

// Opaque handles: only their addresses are passed around.
internal struct WindowHandle { }
internal struct DeviceContext { }
internal struct RegionHandle { }
internal struct HINSTANCE__ { }
internal struct HICON__ { }
internal struct HFONT__ { }
internal struct HBRUSH__ { }
internal struct HBITMAP__ { }
internal struct HPEN__ { }
internal struct HMENU__ { }
internal struct ResourceInfo { }

internal struct tagRECT { public int left, top, right, bottom; }
internal struct tagPOINT { }
internal struct tagMSG { }
internal struct tagSCROLLINFO { public uint cbSize, fMask; public int nMin, nMax; public uint nPage; }
internal struct tagLOGBRUSH { }
internal struct tagPDA { }
internal struct _OVERLAPPED { }
internal struct _SECURITY_ATTRIBUTES { }
internal struct _OSVERSIONINFOA { }
internal struct _devicemodeA { }
internal struct _DOCINFOA { }
internal struct _PRINTER_DEFAULTSA { }
internal struct tagNEWTEXTMETRICEXA { }

/// <summary>
/// Space for a critical section; the lock itself is kept by the stand-in under this address.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
internal struct _RTL_CRITICAL_SECTION { }

internal unsafe struct tagLOGFONTA
{
	public int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
	public byte lfItalic, lfUnderline, lfStrikeOut, lfCharSet, lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
	public fixed sbyte lfFaceName[32];
}

internal struct tagENUMLOGFONTEXA { public tagLOGFONTA elfLogFont; }

internal struct tagTEXTMETRICA { public int tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth; }

internal unsafe struct tagPAINTSTRUCT { public DeviceContext* hdc; }

internal unsafe struct tagWNDCLASSW
{
	public uint style;
	public void* lpfnWndProc;
	public int cbClsExtra, cbWndExtra;
	public HINSTANCE__* hInstance;
	public ushort* lpszClassName;
}

/// <summary>
/// Control block: +0 reserved, +4 the TerminalState pointer as an int, +8 the TerminalHandle.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
internal struct CPowerVt { }

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
internal struct CUnmanagedPowerVt { }

/// <summary>
/// The GCHandle of the managed Vt, as an int.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
internal struct TerminalHandle { }

/// <summary>
/// The terminal's state; fields sit at fixed offsets (see Module).
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8192)]
internal struct TerminalState { }
