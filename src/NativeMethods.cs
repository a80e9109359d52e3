using System;

/// <summary>
/// Callback that receives pointers to ANSI font enumeration records; returning nonzero is expected
/// to continue enumeration.
/// </summary>
internal unsafe delegate Int32 FontEnumProc( tagENUMLOGFONTEXA *pelfe, tagNEWTEXTMETRICEXA *lpntme, UInt32 FontType, Int32 lParam );
