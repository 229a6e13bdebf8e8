/*
 * Maps key names to the integer key codes of the Qt toolkit, and these codes are the key argument
 * of PostGUIEventKey. Printable keys use their Latin-1 code point, so Qt_Key_A is 0x41, the code
 * of the character 'A'. Keys with no character sit at 0x01000000 and above. The first block of
 * these is written in decimal and the rest in hex. Every member has an explicit value, so
 * declaration order never changes a code, and the enum's underlying type is int.
 */
namespace BriviFen.Models
{
    /// <summary>
    /// No member is zero, so default(Qt_Keymapping) and an unset field hold an unnamed value.
    /// Enum.IsDefined returns false for it, and ToString prints "0".
    /// </summary>
    public enum Qt_Keymapping
    {
        /// <summary>
        /// These decimal values are the hex codes: 16777216 is 0x01000000, so Escape is the base of
        /// the non-character range, and Tab at 16777217 is 0x01000001.
        /// </summary>
        Qt_Key_Escape = 16777216, // esc
        Qt_Key_Tab = 16777217,
        Qt_Key_Backtab = 16777218,
        Qt_Key_Backspace = 16777219, // BackSpace
        Qt_Key_Return = 16777220, // Return
        Qt_Key_Enter = 16777221, //Enter
        Qt_Key_Insert = 16777222, // ins
        Qt_Key_Delete = 16777223, // del
        Qt_Key_Pause = 16777224, // pause
        Qt_Key_Print = 16777225, // print
        Qt_Key_SysReq = 16777226,
        Qt_Key_Clear = 16777227,
        /// <summary>
        /// Values jump from Clear at 16777227 (0x0100000b) to Home at 16777232 (0x01000010).
        /// Casting any int from 0x0100000c to 0x0100000f therefore gives an undefined member.
        /// </summary>
        Qt_Key_Home = 16777232, // home
        Qt_Key_End = 16777233, // end
        Qt_Key_Left = 16777234, // left arrow
        Qt_Key_Up = 16777235, // up arrow
        Qt_Key_Right = 16777236, // right arrow
        Qt_Key_Down = 16777237, // down arrow
        Qt_Key_PageUp = 16777238, // pageup
        Qt_Key_PageDown = 16777239, // pagedown
        /// <summary>
        /// Modifiers start at 16777248 (0x01000020). The function keys begin at 16777264
        /// (0x01000030), so F1 through F35 run up to 16777298 (0x01000052).
        /// </summary>
        Qt_Key_Shift = 16777248,
        Qt_Key_Control = 16777249, // LCONTROL
        Qt_Key_Meta = 16777250, // LWIN
        Qt_Key_Alt = 16777251,
        /// <summary>
        /// AltGr is 16781571, which is 0x01001103. That places it in the 0x010011xx range of the
        /// input method keys further down, not in the modifier run around it.
        /// </summary>
        Qt_Key_AltGr = 16781571,
        Qt_Key_CapsLock = 16777252, // CAPSLOCK
        Qt_Key_NumLock = 16777253, // NUMLOCK
        Qt_Key_ScrollLock = 16777254, // SCROLLLOCK
        Qt_Key_F1 = 16777264, // F1
        Qt_Key_F2 = 16777265, // F2
        Qt_Key_F3 = 16777266, // F3
        Qt_Key_F4 = 16777267, // F4
        Qt_Key_F5 = 16777268, // F5
        Qt_Key_F6 = 16777269, // F6
        Qt_Key_F7 = 16777270, // F7
        Qt_Key_F8 = 16777271, // F8
        Qt_Key_F9 = 16777272, // F9
        Qt_Key_F10 = 16777273, // F10
        Qt_Key_F11 = 16777274, // F11
        Qt_Key_F12 = 16777275, // F12
        Qt_Key_F13 = 16777276, // F13
        Qt_Key_F14 = 16777277, // F14
        Qt_Key_F15 = 16777278, // F15
        Qt_Key_F16 = 16777279, // F16
        Qt_Key_F17 = 16777280, // F17
        Qt_Key_F18 = 16777281, // F18
        Qt_Key_F19 = 16777282, // F19
        Qt_Key_F20 = 16777283, // F20
        Qt_Key_F21 = 16777284, // F21
        Qt_Key_F22 = 16777285, // F22
        Qt_Key_F23 = 16777286, // F23
        Qt_Key_F24 = 16777287, // F24
        Qt_Key_F25 = 16777288, // F25
        Qt_Key_F26 = 16777289, // F26
        Qt_Key_F27 = 16777290, // F27
        Qt_Key_F28 = 16777291, // F28
        Qt_Key_F29 = 16777292, // F29
        Qt_Key_F30 = 16777293, // F30
        Qt_Key_F31 = 16777294, // F31
        Qt_Key_F32 = 16777295, // F32
        Qt_Key_F33 = 16777296, // F33
        Qt_Key_F34 = 16777297, // F34
        Qt_Key_F35 = 16777298, // F35
        /// <summary>
        /// Super_L at 16777299 (0x01000053) through Help at 16777304 (0x01000058) follow directly
        /// after F35.
        /// </summary>
        Qt_Key_Super_L = 16777299,
        Qt_Key_Super_R = 16777300,
        Qt_Key_Menu = 16777301,
        Qt_Key_Hyper_L = 16777302,
        Qt_Key_Hyper_R = 16777303,
        Qt_Key_Help = 16777304, // HELP
        /// <summary>
        /// Direction_L is 16777305 (0x01000059) and Direction_R is 16777312 (0x01000060), so the
        /// codes 0x0100005a to 0x0100005f have no member.
        /// </summary>
        Qt_Key_Direction_L = 16777305,
        Qt_Key_Direction_R = 16777312,
        /// <summary>
        /// From here on, printable keys use their character code; Space is 0x20, the ASCII space.
        /// </summary>
        Qt_Key_Space = 0x20, // SPACE
        /// <summary>
        /// Any shares 0x20 with Space, so both names stand for one value. Enum.ToString and
        /// Enum.GetName on 0x20 return one of the two names, and which one is not guaranteed. A
        /// switch also cannot hold both as separate case labels, because the compiler rejects
        /// duplicate case values.
        /// </summary>
        Qt_Key_Any = Qt_Key_Space,
        Qt_Key_Exclam = 0x21, // exclam
        Qt_Key_QuoteDbl = 0x22, // quotedbl
        Qt_Key_NumberSign = 0x23, // numbersign
        Qt_Key_Dollar = 0x24, // dollar
        Qt_Key_Percent = 0x25, // percent
        Qt_Key_Ampersand = 0x26, // ampersand
        Qt_Key_Apostrophe = 0x27, // apostrophe
        Qt_Key_ParenLeft = 0x28, // parenleft
        Qt_Key_ParenRight = 0x29, // parenright
        Qt_Key_Asterisk = 0x2a, // asterisk
        Qt_Key_Plus = 0x2b, // plus
        Qt_Key_Comma = 0x2c, // comma
        Qt_Key_Minus = 0x2d, // minus
        Qt_Key_Period = 0x2e, // period
        Qt_Key_Slash = 0x2f, // slash
        Qt_Key_0 = 0x30, // 0
        Qt_Key_1 = 0x31, // 1
        Qt_Key_2 = 0x32, // 2
        Qt_Key_3 = 0x33, // 3
        Qt_Key_4 = 0x34, // 4
        Qt_Key_5 = 0x35, // 5
        Qt_Key_6 = 0x36, // 6
        Qt_Key_7 = 0x37, // 7
        Qt_Key_8 = 0x38, // 8
        Qt_Key_9 = 0x39, // 9
        Qt_Key_Colon = 0x3a, // colon
        Qt_Key_Semicolon = 0x3b, // semicolon
        Qt_Key_Less = 0x3c, // less
        Qt_Key_Equal = 0x3d, // equal
        Qt_Key_Greater = 0x3e, // greater
        Qt_Key_Question = 0x3f, // question
        Qt_Key_At = 0x40, // at
        /// <summary>
        /// Only upper-case letters exist: A to Z are 0x41 to 0x5a, and the lower-case codes 0x61 to
        /// 0x7a have no member. A cast from 'a' (0x61) therefore gives an unnamed value that
        /// Enum.IsDefined rejects.
        /// </summary>
        Qt_Key_A = 0x41,
        Qt_Key_B = 0x42,
        Qt_Key_C = 0x43,
        Qt_Key_D = 0x44,
        Qt_Key_E = 0x45,
        Qt_Key_F = 0x46,
        Qt_Key_G = 0x47,
        Qt_Key_H = 0x48,
        Qt_Key_I = 0x49,
        Qt_Key_J = 0x4a,
        Qt_Key_K = 0x4b,
        Qt_Key_L = 0x4c,
        Qt_Key_M = 0x4d,
        Qt_Key_N = 0x4e,
        Qt_Key_O = 0x4f,
        Qt_Key_P = 0x50,
        Qt_Key_Q = 0x51,
        Qt_Key_R = 0x52,
        Qt_Key_S = 0x53,
        Qt_Key_T = 0x54,
        Qt_Key_U = 0x55,
        Qt_Key_V = 0x56,
        Qt_Key_W = 0x57,
        Qt_Key_X = 0x58,
        Qt_Key_Y = 0x59,
        Qt_Key_Z = 0x5a,
        Qt_Key_BracketLeft = 0x5b, // bracketleft
        Qt_Key_Backslash = 0x5c, // backslash
        Qt_Key_BracketRight = 0x5d, // bracketright
        Qt_Key_AsciiCircum = 0x5e, // asciicircum
        Qt_Key_Underscore = 0x5f, // underscore
        Qt_Key_QuoteLeft = 0x60, // quoteleft
        Qt_Key_BraceLeft = 0x7b, // braceleft
        Qt_Key_Bar = 0x7c, // bar
        Qt_Key_BraceRight = 0x7d, // braceright
        Qt_Key_AsciiTilde = 0x7e, // asciitilde
        Qt_Key_nobreakspace = 0x0a0,
        Qt_Key_exclamdown = 0x0a1,
        Qt_Key_cent = 0x0a2,
        Qt_Key_sterling = 0x0a3,
        Qt_Key_currency = 0x0a4,
        Qt_Key_yen = 0x0a5,
        Qt_Key_brokenbar = 0x0a6,
        Qt_Key_section = 0x0a7,
        Qt_Key_diaeresis = 0x0a8,
        Qt_Key_copyright = 0x0a9,
        Qt_Key_ordfeminine = 0x0aa,
        Qt_Key_guillemotleft = 0x0ab, // left angle quotation mark
        Qt_Key_notsign = 0x0ac,
        Qt_Key_hyphen = 0x0ad,
        Qt_Key_registered = 0x0ae,
        Qt_Key_macron = 0x0af,
        Qt_Key_degree = 0x0b0,
        Qt_Key_plusminus = 0x0b1,
        Qt_Key_twosuperior = 0x0b2,
        Qt_Key_threesuperior = 0x0b3,
        Qt_Key_acute = 0x0b4,
        Qt_Key_mu = 0x0b5,
        Qt_Key_paragraph = 0x0b6,
        Qt_Key_periodcentered = 0x0b7,
        Qt_Key_cedilla = 0x0b8,
        Qt_Key_onesuperior = 0x0b9,
        Qt_Key_masculine = 0x0ba,
        Qt_Key_guillemotright = 0x0bb, // right angle quotation mark
        Qt_Key_onequarter = 0x0bc,
        Qt_Key_onehalf = 0x0bd,
        Qt_Key_threequarters = 0x0be,
        Qt_Key_questiondown = 0x0bf,
        /// <summary>
        /// The upper-case accented letters run from 0x0c0 to 0x0de without gaps, with multiply at
        /// 0x0d7 placed among them as it is in Latin-1.
        /// </summary>
        Qt_Key_Agrave = 0x0c0,
        Qt_Key_Aacute = 0x0c1,
        Qt_Key_Acircumflex = 0x0c2,
        Qt_Key_Atilde = 0x0c3,
        Qt_Key_Adiaeresis = 0x0c4,
        Qt_Key_Aring = 0x0c5,
        Qt_Key_AE = 0x0c6,
        Qt_Key_Ccedilla = 0x0c7,
        Qt_Key_Egrave = 0x0c8,
        Qt_Key_Eacute = 0x0c9,
        Qt_Key_Ecircumflex = 0x0ca,
        Qt_Key_Ediaeresis = 0x0cb,
        Qt_Key_Igrave = 0x0cc,
        Qt_Key_Iacute = 0x0cd,
        Qt_Key_Icircumflex = 0x0ce,
        Qt_Key_Idiaeresis = 0x0cf,
        Qt_Key_ETH = 0x0d0,
        Qt_Key_Ntilde = 0x0d1,
        Qt_Key_Ograve = 0x0d2,
        Qt_Key_Oacute = 0x0d3,
        Qt_Key_Ocircumflex = 0x0d4,
        Qt_Key_Otilde = 0x0d5,
        Qt_Key_Odiaeresis = 0x0d6,
        Qt_Key_multiply = 0x0d7,
        Qt_Key_Ooblique = 0x0d8,
        Qt_Key_Ugrave = 0x0d9,
        Qt_Key_Uacute = 0x0da,
        Qt_Key_Ucircumflex = 0x0db,
        Qt_Key_Udiaeresis = 0x0dc,
        Qt_Key_Yacute = 0x0dd,
        Qt_Key_THORN = 0x0de,
        Qt_Key_ssharp = 0x0df,
        /// <summary>
        /// Only division (0x0f7) and ydiaeresis (0x0ff) lie above ssharp (0x0df), so 0x0e0 to 0x0f6
        /// and 0x0f8 to 0x0fe have no member.
        /// </summary>
        Qt_Key_division = 0x0f7,
        Qt_Key_ydiaeresis = 0x0ff,
        /// <summary>
        /// Input method keys occupy 0x010011xx and are listed out of numeric order. For example,
        /// Multi_key (0x01001120) comes before Codeinput (0x01001137) and Kanji (0x01001121). The
        /// order does not affect any value, because each value is explicit.
        /// </summary>
        Qt_Key_Multi_key = 0x01001120, // Multi-key character compose
        Qt_Key_Codeinput = 0x01001137,
        Qt_Key_SingleCandidate = 0x0100113c,
        Qt_Key_MultipleCandidate = 0x0100113d,
        Qt_Key_PreviousCandidate = 0x0100113e,
        Qt_Key_Mode_switch = 0x0100117e, // Character set switch
        Qt_Key_Kanji = 0x01001121,
        Qt_Key_Muhenkan = 0x01001122,
        Qt_Key_Henkan = 0x01001123,
        Qt_Key_Romaji = 0x01001124,
        Qt_Key_Hiragana = 0x01001125,
        Qt_Key_Katakana = 0x01001126,
        Qt_Key_Hiragana_Katakana = 0x01001127,
        Qt_Key_Zenkaku = 0x01001128,
        Qt_Key_Hankaku = 0x01001129,
        Qt_Key_Zenkaku_Hankaku = 0x0100112a,
        Qt_Key_Touroku = 0x0100112b,
        Qt_Key_Massyo = 0x0100112c,
        Qt_Key_Kana_Lock = 0x0100112d,
        Qt_Key_Kana_Shift = 0x0100112e,
        Qt_Key_Eisu_Shift = 0x0100112f,
        Qt_Key_Eisu_toggle = 0x01001130,
        Qt_Key_Hangul = 0x01001131,
        Qt_Key_Hangul_Start = 0x01001132,
        Qt_Key_Hangul_End = 0x01001133,
        Qt_Key_Hangul_Hanja = 0x01001134,
        Qt_Key_Hangul_Jamo = 0x01001135,
        Qt_Key_Hangul_Romaja = 0x01001136,
        Qt_Key_Hangul_Jeonja = 0x01001138,
        Qt_Key_Hangul_Banja = 0x01001139,
        Qt_Key_Hangul_PreHanja = 0x0100113a,
        Qt_Key_Hangul_PostHanja = 0x0100113b,
        Qt_Key_Hangul_Special = 0x0100113f,
        /// <summary>
        /// The dead keys run without gaps from Dead_Grave at 0x01001250 to Dead_Horn at 0x01001262,
        /// nineteen members in all.
        /// </summary>
        Qt_Key_Dead_Grave = 0x01001250,
        Qt_Key_Dead_Acute = 0x01001251,
        Qt_Key_Dead_Circumflex = 0x01001252,
        Qt_Key_Dead_Tilde = 0x01001253,
        Qt_Key_Dead_Macron = 0x01001254,
        Qt_Key_Dead_Breve = 0x01001255,
        Qt_Key_Dead_Abovedot = 0x01001256,
        Qt_Key_Dead_Diaeresis = 0x01001257,
        Qt_Key_Dead_Abovering = 0x01001258,
        Qt_Key_Dead_Doubleacute = 0x01001259,
        Qt_Key_Dead_Caron = 0x0100125a,
        Qt_Key_Dead_Cedilla = 0x0100125b,
        Qt_Key_Dead_Ogonek = 0x0100125c,
        Qt_Key_Dead_Iota = 0x0100125d,
        Qt_Key_Dead_Voiced_Sound = 0x0100125e,
        Qt_Key_Dead_Semivoiced_Sound = 0x0100125f,
        Qt_Key_Dead_Belowdot = 0x01001260,
        Qt_Key_Dead_Hook = 0x01001261,
        Qt_Key_Dead_Horn = 0x01001262,
        /// <summary>
        /// Media and application keys return to the 0x010000xx range. Back at 0x01000061 continues
        /// directly after Direction_R at 0x01000060.
        /// </summary>
        Qt_Key_Back = 0x01000061,
        Qt_Key_Forward = 0x01000062,
        Qt_Key_Stop = 0x01000063,
        Qt_Key_Refresh = 0x01000064,
        Qt_Key_VolumeDown = 0x01000070,
        Qt_Key_VolumeMute = 0x01000071,
        Qt_Key_VolumeUp = 0x01000072,
        Qt_Key_BassBoost = 0x01000073,
        Qt_Key_BassUp = 0x01000074,
        Qt_Key_BassDown = 0x01000075,
        Qt_Key_TrebleUp = 0x01000076,
        Qt_Key_TrebleDown = 0x01000077,
        Qt_Key_MediaPlay = 0x01000080,
        Qt_Key_MediaStop = 0x01000081,
        Qt_Key_MediaPrevious = 0x01000082,
        Qt_Key_MediaNext = 0x01000083,
        Qt_Key_MediaRecord = 0x01000084,
        /// <summary>
        /// MediaPause and MediaTogglePlayPause are written without the leading zero, but 0x1000085
        /// equals 0x01000085, so they follow MediaRecord in sequence.
        /// </summary>
        Qt_Key_MediaPause = 0x1000085,
        Qt_Key_MediaTogglePlayPause = 0x1000086,
        Qt_Key_HomePage = 0x01000090,
        Qt_Key_Favorites = 0x01000091,
        Qt_Key_Search = 0x01000092,
        Qt_Key_Standby = 0x01000093,
        Qt_Key_OpenUrl = 0x01000094,
        Qt_Key_LaunchMail = 0x010000a0,
        Qt_Key_LaunchMedia = 0x010000a1,
        Qt_Key_Launch0 = 0x010000a2,
        Qt_Key_Launch1 = 0x010000a3,
        Qt_Key_Launch2 = 0x010000a4,
        Qt_Key_Launch3 = 0x010000a5,
        Qt_Key_Launch4 = 0x010000a6,
        Qt_Key_Launch5 = 0x010000a7,
        Qt_Key_Launch6 = 0x010000a8,
        Qt_Key_Launch7 = 0x010000a9,
        Qt_Key_Launch8 = 0x010000aa,
        Qt_Key_Launch9 = 0x010000ab,
        Qt_Key_LaunchA = 0x010000ac,
        Qt_Key_LaunchB = 0x010000ad,
        Qt_Key_LaunchC = 0x010000ae,
        Qt_Key_LaunchD = 0x010000af,
        Qt_Key_LaunchE = 0x010000b0,
        Qt_Key_LaunchF = 0x010000b1,
        /// <summary>
        /// LaunchG and LaunchH are listed with the other launch keys, but their values, 0x0100010e
        /// and 0x0100010f, come right after ContrastAdjust at 0x0100010d near the end of this
        /// block.
        /// </summary>
        Qt_Key_LaunchG = 0x0100010e,
        Qt_Key_LaunchH = 0x0100010f,
        Qt_Key_MonBrightnessUp = 0x010000b2,
        Qt_Key_MonBrightnessDown = 0x010000b3,
        Qt_Key_KeyboardLightOnOff = 0x010000b4,
        Qt_Key_KeyboardBrightnessUp = 0x010000b5,
        Qt_Key_KeyboardBrightnessDown = 0x010000b6,
        Qt_Key_PowerOff = 0x010000b7,
        Qt_Key_WakeUp = 0x010000b8,
        Qt_Key_Eject = 0x010000b9,
        Qt_Key_ScreenSaver = 0x010000ba,
        Qt_Key_WWW = 0x010000bb,
        Qt_Key_Memo = 0x010000bc,
        Qt_Key_LightBulb = 0x010000bd,
        Qt_Key_Shop = 0x010000be,
        Qt_Key_History = 0x010000bf,
        Qt_Key_AddFavorite = 0x010000c0,
        Qt_Key_HotLinks = 0x010000c1,
        Qt_Key_BrightnessAdjust = 0x010000c2,
        Qt_Key_Finance = 0x010000c3,
        Qt_Key_Community = 0x010000c4,
        Qt_Key_AudioRewind = 0x010000c5,  // Media rewind
        Qt_Key_BackForward = 0x010000c6,
        Qt_Key_ApplicationLeft = 0x010000c7,
        Qt_Key_ApplicationRight = 0x010000c8,
        Qt_Key_Book = 0x010000c9,
        Qt_Key_CD = 0x010000ca,
        Qt_Key_Calculator = 0x010000cb,
        Qt_Key_ToDoList = 0x010000cc,
        Qt_Key_ClearGrab = 0x010000cd,
        Qt_Key_Close = 0x010000ce,
        Qt_Key_Copy = 0x010000cf,
        Qt_Key_Cut = 0x010000d0,
        Qt_Key_Display = 0x010000d1,   // Output switch key
        Qt_Key_DOS = 0x010000d2,
        Qt_Key_Documents = 0x010000d3,
        Qt_Key_Excel = 0x010000d4,
        Qt_Key_Explorer = 0x010000d5,
        Qt_Key_Game = 0x010000d6,
        Qt_Key_Go = 0x010000d7,
        Qt_Key_iTouch = 0x010000d8,
        Qt_Key_LogOff = 0x010000d9,
        Qt_Key_Market = 0x010000da,
        Qt_Key_Meeting = 0x010000db,
        Qt_Key_MenuKB = 0x010000dc,
        Qt_Key_MenuPB = 0x010000dd,
        Qt_Key_MySites = 0x010000de,
        Qt_Key_News = 0x010000df,
        Qt_Key_OfficeHome = 0x010000e0,
        Qt_Key_Option = 0x010000e1,
        Qt_Key_Paste = 0x010000e2,
        Qt_Key_Phone = 0x010000e3,
        Qt_Key_Calendar = 0x010000e4,
        Qt_Key_Reply = 0x010000e5,
        Qt_Key_Reload = 0x010000e6,
        Qt_Key_RotateWindows = 0x010000e7,
        Qt_Key_RotationPB = 0x010000e8,
        Qt_Key_RotationKB = 0x010000e9,
        Qt_Key_Save = 0x010000ea,
        Qt_Key_Send = 0x010000eb,
        Qt_Key_Spell = 0x010000ec,
        Qt_Key_SplitScreen = 0x010000ed,
        Qt_Key_Support = 0x010000ee,
        Qt_Key_TaskPane = 0x010000ef,
        Qt_Key_Terminal = 0x010000f0,
        Qt_Key_Tools = 0x010000f1,
        Qt_Key_Travel = 0x010000f2,
        Qt_Key_Video = 0x010000f3,
        Qt_Key_Word = 0x010000f4,
        Qt_Key_Xfer = 0x010000f5,
        Qt_Key_ZoomIn = 0x010000f6,
        Qt_Key_ZoomOut = 0x010000f7,
        Qt_Key_Away = 0x010000f8,
        Qt_Key_Messenger = 0x010000f9,
        Qt_Key_WebCam = 0x010000fa,
        Qt_Key_MailForward = 0x010000fb,
        Qt_Key_Pictures = 0x010000fc,
        Qt_Key_Music = 0x010000fd,
        Qt_Key_Battery = 0x010000fe,
        Qt_Key_Bluetooth = 0x010000ff,
        /// <summary>
        /// WLAN at 0x01000100 starts the 0x010001xx codes, which run without gaps through
        /// ContrastAdjust at 0x0100010d.
        /// </summary>
        Qt_Key_WLAN = 0x01000100,
        Qt_Key_UWB = 0x01000101,
        Qt_Key_AudioForward = 0x01000102,  // Media fast-forward
        Qt_Key_AudioRepeat = 0x01000103,  // Toggle repeat mode
        Qt_Key_AudioRandomPlay = 0x01000104,  // Toggle shuffle mode
        Qt_Key_Subtitle = 0x01000105,
        Qt_Key_AudioCycleTrack = 0x01000106,
        Qt_Key_Time = 0x01000107,
        Qt_Key_Hibernate = 0x01000108,
        Qt_Key_View = 0x01000109,
        Qt_Key_TopMenu = 0x0100010a,
        Qt_Key_PowerDown = 0x0100010b,
        Qt_Key_Suspend = 0x0100010c,
        Qt_Key_ContrastAdjust = 0x0100010d,
        Qt_Key_MediaLast = 0x0100ffff,
        /// <summary>
        /// unknown is 0x01ffffff, or 33554431, the largest code in the enum, and it still fits the
        /// int underlying type.
        /// </summary>
        Qt_Key_unknown = 0x01ffffff,
        /// <summary>
        /// The remaining keys fall into three ranges: phone keys at 0x0110xxxx, Select, Yes and No
        /// at 0x0101xxxx, and Sun keyboard keys at 0x0102xxxx. Declaration order mixes these ranges
        /// and does not follow numeric order.
        /// </summary>
        Qt_Key_Call = 0x01100004, // A key to answer or initiate a call
        Qt_Key_Camera = 0x01100020, // A key to trigger the camera shutter, launch a camera application
        Qt_Key_CameraFocus = 0x01100021, // A key to focus the camera
        Qt_Key_Context1 = 0x01100000, // A key to launch a system-context UI
        Qt_Key_Context2 = 0x01100001, // Another key to launch a system-context UI
        Qt_Key_Context3 = 0x01100002, // Another key to launch a system-context UI
        Qt_Key_Context4 = 0x01100003, // Another key to launch a system-context UI
        Qt_Key_Flip = 0x01100006, // A key to flip the devices active orientation temporarily
        Qt_Key_Hangup = 0x01100005, // A key to end a call
        Qt_Key_No = 0x01010002, // A key to reject an incoming call
        Qt_Key_Select = 0x01010000, // A general Select key. Consider Qt_Key_Enter if available and sufficient.
        Qt_Key_Yes = 0x01010001, // A key to accept an incoming call
        Qt_Key_ToggleCallHangup = 0x01100007, // A key to toggle between answering and ending a call depending on the state
        Qt_Key_VoiceDial = 0x01100008, // A key to launch the voice call dialing functionality
        Qt_Key_LastNumberRedial = 0x01100009, // A key to redial the last number called
        Qt_Key_Execute = 0x01020003, // Execute key on Sun keyboards
        Qt_Key_Printer = 0x01020002, // Printer key on Sun keyboards
        Qt_Key_Play = 0x01020005, // Play key on Sun keyboards
        Qt_Key_Sleep = 0x01020004, // Sleep key on Sun keyboards
        Qt_Key_Zoom = 0x01020006, // Zoom key on Sun keyboards
        /// <summary>
        /// Cancel ends the list with a trailing comma, which C# allows. At 0x01020001 it is the
        /// lowest Sun key, and 0x01020000 has no member.
        /// </summary>
        Qt_Key_Cancel = 0x01020001, // Cancel key on Sun keyboards
    }

}
