/// <summary>
/// Pairs a localization section with a string id so that one value names a text, and gathers named
/// entries in static holder classes grouped by screen or subsystem. LocalizationContent_UI and
/// LocalizationContent_DSP put all their entries in the dino_ui section,
/// LocalizationContent_ParentZone uses dino_parent, and in every one of these entries the id string
/// equals the field's own name. The ParentZone and Character classes also hold bare string prefixes
/// that carry no section. Because LocalizationContent is a struct, reading an entry yields a copy,
/// and changing that copy leaves the static entry as it was.
/// </summary>
public struct LocalizationContent
{
    /// <summary>
    /// The section that the id is looked up in; default(LocalizationContent) holds the enum's zero
    /// value here.
    /// </summary>
    public LocalizationSection m_Section;
    /// <summary>
    /// The key within the section; it is null in default(LocalizationContent), since a struct's
    /// default sets every field to zero or null.
    /// </summary>
    public string m_LocalizationId;

    /// <summary>
    /// Stores both values as given with no checks, so an empty or unknown id is accepted here and
    /// shows up only at lookup.
    /// </summary>
    public LocalizationContent(LocalizationSection aSection, string aLocalizationId)
    {
        m_Section = aSection;
        m_LocalizationId = aLocalizationId;
    }
}

/// <summary>
/// Text keys for popups, the options menu, the shop and registration. The class is not static, so
/// it can be instantiated, but it has no instance members.
/// </summary>
public class LocalizationContent_UI
{
    /// <summary>
    /// Entries are public static but not readonly, so any code may reassign one, and every later
    /// reader then gets the new pair.
    /// </summary>
    public static LocalizationContent UI_POPUP_WARNING_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "UI_POPUP_WARNING_TITLE");

    /// <summary>
    /// Options menu labels: the title, one label for each of the three volume settings, and the
    /// back button.
    /// </summary>
    public static LocalizationContent UI_OPTIONS_MENU_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "UI_OPTIONS_MENU_TITLE");
    public static LocalizationContent UI_OPTIONS_MENU_MUSIC_VOLUME = new LocalizationContent(LocalizationSection.dino_ui, "UI_OPTIONS_MENU_MUSIC_VOLUME");
    public static LocalizationContent UI_OPTIONS_MENU_SFX_VOLUME = new LocalizationContent(LocalizationSection.dino_ui, "UI_OPTIONS_MENU_SFX_VOLUME");
    public static LocalizationContent UI_OPTIONS_MENU_VO_VOLUME = new LocalizationContent(LocalizationSection.dino_ui, "UI_OPTIONS_MENU_VO_VOLUME");
    public static LocalizationContent UI_OPTIONS_MENU_BACK_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "UI_OPTIONS_MENU_BACK_BUTTON");

    /// <summary>
    /// Most popups use three keys that share a prefix and end in _TITLE, _TEXT and _BUTTON, as
    /// here.
    /// </summary>
    public static LocalizationContent UI_CHARACTER_NOT_AVAILABLE_YET_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "UI_CHARACTER_NOT_AVAILABLE_YET_TITLE");
    public static LocalizationContent UI_CHARACTER_NOT_AVAILABLE_YET_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "UI_CHARACTER_NOT_AVAILABLE_YET_TEXT");
    public static LocalizationContent UI_CHARACTER_NOT_AVAILABLE_YET_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "UI_CHARACTER_NOT_AVAILABLE_YET_BUTTON");

    public static LocalizationContent UI_CHARACTER_NOT_UNLOCKED_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "UI_CHARACTER_NOT_UNLOCKED_TITLE");
    public static LocalizationContent UI_CHARACTER_NOT_UNLOCKED_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "UI_CHARACTER_NOT_UNLOCKED_TEXT");
    public static LocalizationContent UI_CHARACTER_NOT_UNLOCKED_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "UI_CHARACTER_NOT_UNLOCKED_BUTTON");

    /// <summary>
    /// A single text key with no title or button of its own.
    /// </summary>
    public static LocalizationContent UI_SKIN_NOT_UNLOCKED_GO_DSP_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "UI_SKIN_NOT_UNLOCKED_GO_DSP_TEXT");

    /// <summary>
    /// Login outcome popups: one triple for success and one for failure.
    /// </summary>
    public static LocalizationContent POPUP_LOGIN_SUCCESS_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_LOGIN_SUCCESS_TITLE");
    public static LocalizationContent POPUP_LOGIN_SUCCESS_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_LOGIN_SUCCESS_TEXT");
    public static LocalizationContent POPUP_LOGIN_SUCCESS_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_LOGIN_SUCCESS_BUTTON");

    public static LocalizationContent POPUP_LOGIN_FAILED_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_LOGIN_FAILED_TITLE");
    public static LocalizationContent POPUP_LOGIN_FAILED_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_LOGIN_FAILED_TEXT");
    public static LocalizationContent POPUP_LOGIN_FAILED_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_LOGIN_FAILED_BUTTON");

    /// <summary>
    /// Password reset outcome popups, with the same triple layout as login.
    /// </summary>
    public static LocalizationContent POPUP_RESET_PASSWORD_SUCCESS_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_RESET_PASSWORD_SUCCESS_TITLE");
    public static LocalizationContent POPUP_RESET_PASSWORD_SUCCESS_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_RESET_PASSWORD_SUCCESS_TEXT");
    public static LocalizationContent POPUP_RESET_PASSWORD_SUCCESS_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_RESET_PASSWORD_SUCCESS_BUTTON");

    public static LocalizationContent POPUP_RESET_PASSWORD_FAILED_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_RESET_PASSWORD_FAILED_TITLE");
    public static LocalizationContent POPUP_RESET_PASSWORD_FAILED_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_RESET_PASSWORD_FAILED_TEXT");
    public static LocalizationContent POPUP_RESET_PASSWORD_FAILED_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_RESET_PASSWORD_FAILED_BUTTON");

    /// <summary>
    /// Register success has four keys: the usual triple plus a PARENT_TEXT variant next to the
    /// plain text.
    /// </summary>
    public static LocalizationContent POPUP_REGISTER_SUCCESS_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_SUCCESS_TITLE");
    public static LocalizationContent POPUP_REGISTER_SUCCESS_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_SUCCESS_TEXT");
    public static LocalizationContent POPUP_REGISTER_SUCCESS_PARENT_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_SUCCESS_PARENT_TEXT");
    public static LocalizationContent POPUP_REGISTER_SUCCESS_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_SUCCESS_BUTTON");

    /// <summary>
    /// General registration failure, followed by a separate triple for the case where the user name
    /// is already taken.
    /// </summary>
    public static LocalizationContent POPUP_REGISTER_FAILED_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_FAILED_TITLE");
    public static LocalizationContent POPUP_REGISTER_FAILED_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_FAILED_TEXT");
    public static LocalizationContent POPUP_REGISTER_FAILED_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_FAILED_BUTTON");

    public static LocalizationContent POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TITLE");
    public static LocalizationContent POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TEXT");
    public static LocalizationContent POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_BUTTON");

    /// <summary>
    /// Popup for a client-side time-out on DSP, again as title, text and button.
    /// </summary>
    public static LocalizationContent POPUP_DSP_TIME_OUT_FROM_CLIENT_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_DSP_TIME_OUT_FROM_CLIENT_TITLE");
    public static LocalizationContent POPUP_DSP_TIME_OUT_FROM_CLIENT_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_DSP_TIME_OUT_FROM_CLIENT_TEXT");
    public static LocalizationContent POPUP_DSP_TIME_OUT_FROM_CLIENT_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "POPUP_DSP_TIME_OUT_FROM_CLIENT_BUTTON");

    /// <summary>
    /// In-app purchase strings: a sale label, a notice that the item is already owned, and an error
    /// popup triple.
    /// </summary>
    public static LocalizationContent IN_APP_PURCHASE_SALE_PERCENT = new LocalizationContent(LocalizationSection.dino_ui, "IN_APP_PURCHASE_SALE_PERCENT");
    public static LocalizationContent IN_APP_PURCHASE_ITEM_ALREADY_OWNED = new LocalizationContent(LocalizationSection.dino_ui, "IN_APP_PURCHASE_ITEM_ALREADY_OWNED");
    public static LocalizationContent IN_APP_PURCHASE_ERROR_POPUP_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "IN_APP_PURCHASE_ERROR_POPUP_TITLE");
    public static LocalizationContent IN_APP_PURCHASE_ERROR_POPUP_TEXT = new LocalizationContent(LocalizationSection.dino_ui, "IN_APP_PURCHASE_ERROR_POPUP_TEXT");
    public static LocalizationContent IN_APP_PURCHASE_ERROR_POPUP_BUTTON = new LocalizationContent(LocalizationSection.dino_ui, "IN_APP_PURCHASE_ERROR_POPUP_BUTTON");


    /// <summary>
    /// Titles of the image and video streaming shop pages.
    /// </summary>
    public static LocalizationContent IMAGE_STREAMING_SHOP_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "IMAGE_STREAMING_SHOP_TITLE");
    public static LocalizationContent VIDEO_STREAMING_SHOP_TITLE = new LocalizationContent(LocalizationSection.dino_ui, "VIDEO_STREAMING_SHOP_TITLE");

    /// <summary>
    /// Field labels on the register screen for the player's email and the parent's email.
    /// </summary>
    public static LocalizationContent REGISTER_SCREEN_EMAIL = new LocalizationContent(LocalizationSection.dino_ui, "REGISTER_SCREEN_EMAIL");
    public static LocalizationContent REGISTER_SCREEN_PARENT_EMAIL = new LocalizationContent(LocalizationSection.dino_ui, "REGISTER_SCREEN_PARENT_EMAIL");

}

/// <summary>
/// Keys for DSP request outcomes. They are kept in the dino_ui section like the UI keys, not in a
/// section of their own.
/// </summary>
public class LocalizationContent_DSP
{
    //Send Request exception
    public static LocalizationContent DSP_SEND_REQUEST_EXCEPTION = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SEND_REQUEST_EXCEPTION");

    /// <summary>
    /// Login, logout and token refresh outcomes; the failures are split by cause, such as a
    /// password error, a pending login, a null token or an exception.
    /// </summary>
    public static LocalizationContent DSP_LOGIN_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_LOGIN_SUCCESS");
    public static LocalizationContent DSP_LOGIN_FAILED_PASSWORD_ERROR = new LocalizationContent(LocalizationSection.dino_ui, "DSP_LOGIN_FAILED_PASSWORD_ERROR");
    public static LocalizationContent DSP_LOGIN_FAILED_PENDING = new LocalizationContent(LocalizationSection.dino_ui, "DSP_LOGIN_FAILED_PENDING");
    public static LocalizationContent DSP_LOGOUT_FAILED_TOKEN_NULL = new LocalizationContent(LocalizationSection.dino_ui, "DSP_LOGOUT_FAILED_TOKEN_NULL");
    public static LocalizationContent DSP_LOGOUT_FAILED_EXCEPTION = new LocalizationContent(LocalizationSection.dino_ui, "DSP_LOGOUT_FAILED_EXCEPTION");
    public static LocalizationContent DSP_TOKEN_UPDATE_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_TOKEN_UPDATE_SUCCESS");
    public static LocalizationContent DSP_TOKEN_UPDATE_FAILED = new LocalizationContent(LocalizationSection.dino_ui, "DSP_TOKEN_UPDATE_FAILED");

    /// <summary>
    /// Account creation outcomes: a prompt to check email, a taken user name, or a server error.
    /// </summary>
    public static LocalizationContent DSP_CREATE_ACCOUNT_CHECK_EMAIL = new LocalizationContent(LocalizationSection.dino_ui, "DSP_CREATE_ACCOUNT_CHECK_EMAIL");
    public static LocalizationContent DSP_CREATE_ACCOUNT_FAILED_USERNAME_TAKEN = new LocalizationContent(LocalizationSection.dino_ui, "DSP_CREATE_ACCOUNT_FAILED_USERNAME_TAKEN");
    public static LocalizationContent DSP_CREATE_ACCOUNT_FAILED_SERVER_ERROR = new LocalizationContent(LocalizationSection.dino_ui, "DSP_CREATE_ACCOUNT_FAILED_SERVER_ERROR");

    /// <summary>
    /// Session start and update outcomes, each as a success and failure pair.
    /// </summary>
    public static LocalizationContent DSP_ANONYMOUS_SESSION_START_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_ANONYMOUS_SESSION_START_SUCCESS");
    public static LocalizationContent DSP_ANONYMOUS_SESSION_START_FAILED = new LocalizationContent(LocalizationSection.dino_ui, "DSP_ANONYMOUS_SESSION_START_FAILED");
    public static LocalizationContent DSP_SESSION_UPDATE_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SESSION_UPDATE_SUCCESS");
    public static LocalizationContent DSP_SESSION_UPDATE_FAILED = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SESSION_UPDATE_FAILED");

    /// <summary>
    /// Session close failures for a missing session and for an exception; the matching success key
    /// follows the no-session entries below.
    /// </summary>
    public static LocalizationContent DSP_SESSION_CLOSE_FAILED_NO_SESSION = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SESSION_CLOSE_FAILED_NO_SESSION");
    public static LocalizationContent DSP_SESSION_CLOSE_FAILED_EXCEPTION = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SESSION_CLOSE_FAILED_EXCEPTION");
    /// <summary>
    /// The generic success key for an HTTP request.
    /// </summary>
    public static LocalizationContent DSP_HTTP_REQUEST_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_HTTP_REQUEST_SUCCESS");

    /// <summary>
    /// Failures caused by having no session, for crash reporting and for session update.
    /// </summary>
    public static LocalizationContent DSP_REPORT_CRASH_FAILED_NO_SESSION = new LocalizationContent(LocalizationSection.dino_ui, "DSP_REPORT_CRASH_FAILED_NO_SESSION");

    public static LocalizationContent DSP_UPDATE_SESSION_FAILED_NO_SESSION = new LocalizationContent(LocalizationSection.dino_ui, "DSP_UPDATE_SESSION_FAILED_NO_SESSION");
    public static LocalizationContent DSP_SESSION_CLOSE_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SESSION_CLOSE_SUCCESS");

    /// <summary>
    /// Event sending outcomes: a wrong event type, success, and a generic failure.
    /// </summary>
    public static LocalizationContent DSP_SEND_EVENT_FAILED_WRONG_EVENT_TYPE = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SEND_EVENT_FAILED_WRONG_EVENT_TYPE");
    public static LocalizationContent DSP_SEND_EVENT_SUCCESS = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SEND_EVENT_SUCCESS");
    public static LocalizationContent DSP_SEND_EVENT_FAILED = new LocalizationContent(LocalizationSection.dino_ui, "DSP_SEND_EVENT_FAILED");
}

/// <summary>
/// Parent zone keys, all in the dino_parent section rather than dino_ui.
/// </summary>
public class LocalizationContent_ParentZone
{
    /// <summary>
    /// Bare key prefixes ending in an underscore. Unlike the entries below, they carry no section,
    /// so a lookup built from them needs the section supplied separately.
    /// </summary>
    public static string PARENT_ANSWER_PREFIX = "PARENT_ANSWER_";
    public static string PARENT_QUESTION_PREFIX = "PARENT_QUESTION_";

    /// <summary>
    /// Separator texts, one for questions and one for answers.
    /// </summary>
    public static LocalizationContent PARENT_QUESTION_SEPARATOR = new LocalizationContent(LocalizationSection.dino_parent, "PARENT_QUESTION_SEPARATOR");
    public static LocalizationContent PARENT_ANSWER_SEPARATOR = new LocalizationContent(LocalizationSection.dino_parent, "PARENT_ANSWER_SEPARATOR");

    /// <summary>
    /// Title and subtitle of the parent popup.
    /// </summary>
    public static LocalizationContent PARENT_POPUP_TITLE = new LocalizationContent(LocalizationSection.dino_parent, "PARENT_POPUP_TITLE");
    public static LocalizationContent PARENT_POPUP_SUB_TITLE = new LocalizationContent(LocalizationSection.dino_parent, "PARENT_POPUP_SUB_TITLE");

}

/// <summary>
/// The only static class in this group, so it cannot be instantiated. It holds three numbered title
/// and text prefix pairs, 1 to 3, and no LocalizationContent values.
/// </summary>
public static class LocalizationContent_Character
{
    public static string MORE_INFO_TITLE_1_PREFIX = "MORE_INFO_TITLE_1_";
    public static string MORE_INFO_TEXT_1_PREFIX = "MORE_INFO_TEXT_1_";

    public static string MORE_INFO_TITLE_2_PREFIX = "MORE_INFO_TITLE_2_";
    public static string MORE_INFO_TEXT_2_PREFIX = "MORE_INFO_TEXT_2_";

    public static string MORE_INFO_TITLE_3_PREFIX = "MORE_INFO_TITLE_3_";
    public static string MORE_INFO_TEXT_3_PREFIX = "MORE_INFO_TEXT_3_";
}
