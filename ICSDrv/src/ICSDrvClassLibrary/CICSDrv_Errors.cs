using System.Collections.Generic;

namespace ICSDrvClassLibrary
{
  /// <summary>Texts of the driver's result codes.</summary>
  public class CICSDrv_Errors
  {
    public static string MsgBoxCaptionText_ICSDRV_Error = "Driver error";

    private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
    {
      { 0, "No error." },
      { 1, "The call did nothing." },
      { unchecked((int)0x80004005), "The driver call failed." },
      { unchecked((int)0x80070057), "Invalid argument." },
      { unchecked((int)0x80070006), "Invalid object handle." },
      { unchecked((int)0x80020005), "Type mismatch." },
      { unchecked((int)0x8002000A), "Value out of range." },
      { unchecked((int)0x80020006), "Unknown property name." },
    };

    /// <summary>The text of an error code (the texts are English whatever lcid asks for).</summary>
    public void GetTextFromErrorId(int error, uint lcid, ref string text)
    {
      text = ErrorText(error);
    }

    public static string ErrorText(int errorId)
    {
      string text;
      return texts.TryGetValue(errorId, out text) ? text : string.Format("Error 0x{0:X8}.", errorId);
    }
  }

  /// <summary>Levels of the driver's log messages (numbers as ICSErrorLogger.LOG_ENTRY_TYPES).</summary>
  public static class CICSDrvErrorHeader
  {
    public enum ERROR_LEVELS
    {
      INFORMATION = 1,
      WARNING = 2,
      ERROR = 3,
      DEBUG1 = 4,
    }
  }
}
