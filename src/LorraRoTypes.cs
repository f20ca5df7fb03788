/*
 * Defines the enumerations the app shares across its layers: advertisement kinds, app paths,
 * result codes, start-up states, interface styles, server and site choices, file types and user
 * devices. Many of them put a None, Unknown or Default member at 0, so a field left unset reads as
 * that member. Several enums reuse a name (PNG, macOS, iOS, System) at a different number, so
 * converting one of them into another by a numeric cast gives the wrong member. The two interfaces
 * only declare device and image operations and leave the work to whatever type implements them.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;

namespace LorraRo
{
    #region "Advertisements"
    public enum AdDisplayType
    {
        Normal = 0,
        Horizontal = 1,
        Vertical = 2,
        VideoHorizontal = 3
    }

    /// <summary>
    /// Categories run from 0 to 30. An unset field of this type holds Default, the member at 0.
    /// </summary>
    public enum AdProductType
    {
        Default = 0,
        Computer = 1,
        Mobile = 2,
        Electronics = 3,
        MenFashion = 4,
        WomenFashion = 5,
        HealthOrPersonalCare = 6,
        Sports = 7,
        Beauty = 8,
        Toys = 9,
        BabyProducts = 10,
        Books = 11,
        MoviesOrMusic = 12,
        Gifts = 13,
        KitchenAppliances = 14,
        HomeAppliances = 15,
        KindleDevicesOReBooks = 16,
        ApparelOrShoes = 17,
        Software = 18,
        Watches = 19,
        FireTVStick = 20,
        LuggageOrBags = 21,
        MusicalInstruments = 22,
        OfficeAndStationery = 23,
        Games = 24,
        Grocery = 25,
        LorraRoCategory = 26,
        HighPriorityCategory = 27,
        UserAdvertisement = 28,
        UserHighPriorityAdvertisement = 28,
        Bank = 29,
        Finance = 30
    }
    #endregion

    #region "Application"
    /// <summary>
    /// DefaultRoot sits at 0, so an unset path type resolves to it rather than to a specific
    /// folder.
    /// </summary>
    public enum AppPathType
    {
        DefaultRoot = 0,
        System = 1,
        Data = 2,
        Icons = 3,
        TEMP = 4,
        Messages = 5,
        Editor = 6,
        Flags = 7,
        Cache = 8
    }

    /// <summary>
    /// Success is the only positive code, and each failure is a distinct negative number, so a
    /// caller can tell success from failure by the sign. No member has the value 0, so a zeroed or
    /// unset ExecutionResult is neither Success nor any listed failure.
    /// </summary>
    public enum ExecutionResult
    {
        Success = 1,
        UnauthorisedAccess = -1,
        LessArgumentPassed = -2,
        ServerProcessingError = -3,
        PrimaryIdNull = -4,
        SQLExecutionError = -5,
        SQLUpdateSyntaxError = -6,
        SQLInsertSynatxError = -7,
        NewRecordNotInserted = -8,
        RecordNotUpdated = -9,
        UnKnownError = -10,
        ServerAPIAccessError = -11,
        RequiredArgumentNull = -12,
        DatabaseAlreadyOpened = -13,
        NoRecordFound = -14,
        ServiceServerPingFailed = -15,
        UploadStreamError = -16,
        LorraRoServerFileDeletionError = -17,
        LorraRoServerFileNotFound = -18,
        UnableToRetrieveClientLocation = -19,
        UnableToRetrieveClientIPAddress = -20,
        InCompleteFileDownloaded = -21,
        InCorrectPasswordForLogin = -22,
        UserEmailAddressNotVerified = -23,
        userMobileNoNotVerified = -24,
        CaptachaMisMatched = -25,
        EmailAddressAlreadyRegistered = -26,
        MobileNoAlreadyRegistered = -27,
        InCorrectInstructionToProcess = -28,
        OTPVerificationMisMatched = -29,
        Disabled = -30,
        SessionExpired = -31,
        NoInternetConnectivity = -32
    }

    /// <summary>
    /// What a probe of the service server found; NoInternetConnection shares ExecutionResult's code.
    /// </summary>
    public enum ServerCommResults
    {
        MainURL_OK = 0,
        CantCommunicateWithServer = 2,
        NoInternetConnection = -32
    }

    public enum ZipFileOps
    {
        Extract = 0,
        Compress = 1
    }

    public enum FeedType
    {
        RSS = 0,
        RDF = 1,
        Atom = 2
    }

    /// <summary>
    /// None (0) is what an unset status holds. It is distinct from Ok (1), so code that has not yet
    /// run any start-up check does not look successful. The other members name the remaining
    /// start-up outcomes.
    /// </summary>
    public enum InitialisationStatus
    {
        None = 0,
        Ok = 1,
        AppDisabled = 2,
        AppExpired = 3,
        FirstRun = 4,
        AppUpdated = 5,
        SystemSetUpNotCompleted = 6,
        UserSettingNotCompleted = 7
    }
    #endregion

    #region "Platform Services"
    /// <summary>
    /// Unlike the graphics members, this call is synchronous, so callers get the identifier string
    /// without awaiting.
    /// </summary>
    public interface IDeviceServices
    {
        string GetDeviceID();
    }

    public interface IGraphicsServices
    {
        /// <summary>
        /// Quality defaults to 100 when omitted. Width and height are int here but float in
        /// ResizeImageAsync, so values passed from one call to the other need a conversion.
        /// </summary>
        Task<bool> SaveImageAsync(byte[] imageData, string fileNameWithPath, ImageFormat format, int width, int height, int quality = 100);

        /// <summary>
        /// Returns the resized image as new bytes in the returned task rather than writing a file.
        /// SaveImageAsync is the member that persists image data to a path.
        /// </summary>
        Task<byte[]> ResizeImageAsync(byte[] imageData, float width, float height);

        /// <summary>
        /// Overloaded by input: this one measures an image held in memory, and the next reads it
        /// from a file path. Both return Microsoft.Maui.Graphics.Size.
        /// </summary>
        Task<Size> GetImageSizeAsync(byte[] imageData);

        Task<Size> GetImageSizeAsync(string fileNameWithPath);
    }

    /// <summary>
    /// UNKNOWN at 0 covers unset values. These numbers differ from LorraRo_FileTypes: PNG is 1 here
    /// but 22 there, so the two enums cannot be cast across.
    /// </summary>
    public enum ImageFormat
    {
        UNKNOWN = 0,
        PNG = 1,
        JPEG = 2,
        WEBP = 3,
        GIF = 4,
        BMP = 5,
        TIFF = 6
    }
    #endregion

    #region "User Interface"
    public enum LorraRoButtonOrientation
    {
        LeftImage = 0,
        TopImage = 1,
        RightImage = 2,
        BottomImage = 3
    }

    public enum LorraRoPopUpTheme
    {
        Brown = 0,
        Blue = 1,
        Green = 2,
        Red = 3,
        Black = 4,
        Khaki = 5,
        Orange = 6,
        Gray = 7
    }

    /// <summary>
    /// Same members and values as LorraRoPopUpTheme, so a value converts between the two by a
    /// numeric cast.
    /// </summary>
    public enum LorraRoTheme
    {
        Brown = 0,
        Blue = 1,
        Green = 2,
        Red = 3,
        Black = 4,
        Khaki = 5,
        Orange = 6,
        Gray = 7
    }

    public enum ProcessingOverlayState
    {
        Processing = 0,
        Done = 1
    }

    public enum ProcessingAnimationType
    {
        None = 0,
        ScalingAnimation = 1,
        RotatingAnimation = 2,
        ScalingAnimationWithBorder = 3
    }
    #endregion

    #region "Servers"
    /// <summary>
    /// Member names are lowercase, so ToString on a value yields lowercase text, for example
    /// "noreply" for 5.
    /// </summary>
    public enum LorraRoEmailTypes
    {
        support = 0,
        feedback = 1,
        query = 2,
        sales = 3,
        alert = 4,
        noreply = 5,
        info = 6,
        complain = 7,
        greetings = 8,
        careers = 9,
        offers = 10
    }

    /// <summary>
    /// The underscores stand in for dots, since enum names cannot contain them, so LorraRoWebSite
    /// values line up with these by number.
    /// </summary>
    public enum LorraRoServers
    {
        services_lorraro_com = 0,
        services_lorraro_in = 1,
        services_lorraro_us = 2,
        services_lorraro_ca = 3,
        services_lorraro_uk = 4,
        services_lorraro_jp = 5,
        services_lorraro_au = 6
    }

    public enum LorraRoWebSite
    {
        lorraro_com = 0,
        lorraro_in = 1,
        lorraro_us = 2,
        lorraro_ca = 3,
        lorraro_uk = 4,
        lorraro_jp = 5,
        lorraro_au = 6
    }

    /// <summary>
    /// None (0) is the unset command. The remaining commands are numbered consecutively from Ok (1)
    /// to SupportUs (33).
    /// </summary>
    public enum LorraRo_BroadCastMessageCommandType
    {
        None = 0,
        Ok = 1,
        Open = 2,
        Update = 3,
        Visit = 4,
        Share = 5,
        Reply = 6,
        Email = 7,
        Connect = 8,
        Cancel = 9,
        Retry = 10,
        Send = 11,
        Buy = 12,
        Sale = 13,
        Close = 14,
        Save = 15,
        Show = 16,
        Launch = 17,
        Shop = 18,
        Browse = 19,
        Install = 20,
        System = 21,
        Feedback = 22,
        Play = 23,
        Subscribe = 24,
        Like = 25,
        Follow = 26,
        Page = 27,
        Download = 28,
        Upload = 29,
        LorraRo = 30,
        Suggest = 31,
        RateUs = 32,
        SupportUs = 33
    }
    #endregion

    #region "Files"
    /// <summary>
    /// None at 0 marks an unset type. Names differ only by letter case in some pairs, and the
    /// default case-sensitive Enum.Parse treats each spelling as its own member.
    /// </summary>
    public enum LorraRo_FileTypes
    {
        None = 0,
        MP4 = 1,
        MOV = 2,
        MKV = 3,
        AVI = 4,
        WAV = 5,
        MP3 = 6,
        WMA = 7,
        /// <summary>
        /// This lowercase mp4v (8) is a different member from MP4V (88). Comparing by number
        /// therefore never treats them as the same type.
        /// </summary>
        mp4v = 8,
        AAC = 9,
        PSS = 10,
        DOC = 11,
        DOCX = 12,
        PDF = 13,
        XLS = 14,
        XLSX = 15,
        TXT = 16,
        HTML = 17,
        EXE = 18,
        RAR = 19,
        ZIP = 20,
        JPEG = 21,
        PNG = 22,
        BMP = 23,
        GIF = 24,
        DATA = 25,
        XML = 26,
        /// <summary>
        /// C# identifiers cannot begin with a digit, so these names carry a leading underscore.
        /// ToString returns "_3GP", not "3GP", and code turning a name into a file extension has to
        /// account for that.
        /// </summary>
        _3GP = 27,
        _3GPP = 28,
        _7z = 29,
        AU = 30,
        DVI = 31,
        DV = 32,
        FLAC = 33,
        FLV = 34,
        HTM = 35,
        IVF = 36,
        JAR = 37,
        JPG = 39,
        jpe = 40,
        JS = 41,
        JSON = 42,
        JSX = 43,
        MHT = 44,
        MHTML = 45,
        MID = 46,
        MIDI = 47,
        MP2 = 48,
        MP2V = 49,
        MPA = 50,
        MPE = 51,
        MPEG = 52,
        MOVIE = 53,
        MOD = 54,
        PNZ = 55,
        Z = 56,
        XPS = 57,
        XPM = 58,
        XLSB = 59,
        XHTML = 60,
        XHT = 61,
        WVX = 62,
        WMX = 63,
        WMV = 64,
        WMP = 65,
        WM = 66,
        WEBP = 67,
        WEBM = 68,
        WEBARCHIVE = 69,
        WDP = 70,
        WAVE = 71,
        TIF = 72,
        TIFF = 73,
        SWF = 74,
        QTIF = 75,
        QTI = 76,
        QT = 77,
        RA = 78,
        RAM = 79,
        PIC = 80,
        PICT = 81,
        PCT = 82,
        OGA = 83,
        OGG = 84,
        OGV = 85,
        MPG = 86,
        MPV2 = 87,
        MP4V = 88
    }

    public enum LorraRo_ServerFileCategory
    {
        UnKnownFile = 0,
        SystemFile = 1,
        UserFiles = 2,
        ProfileImage = 3,
        ProductFiles = 4
    }
    #endregion

    #region "Users"
    /// <summary>
    /// None is -1, not 0, so default(UserAccessingMedium) or an unset field reads as
    /// Universal_AnyDevice. Code that needs "no medium" must assign None explicitly.
    /// </summary>
    public enum UserAccessingMedium
    {
        None = -1,
        Universal_AnyDevice = 0,
        MobilePhone = 1,
        Tablet = 2,
        AndroidPhone = 3,
        iPhonePhone = 4,
        WindowsPhone = 5,
        BlackBerryPhone = 6,
        AndroidTablet = 7,
        AppleiPad = 8,
        WindowsTablet = 9,
        AndroidWatch = 10,
        AppleWatch = 11,
        WindowsWatch = 12,
        AndroidTV = 13,
        AppleTV = 14,
        WindowsTV = 15,
        macOS = 16,
        AndroidOS = 17,
        iOS = 18,
        WindowsOS = 19,
        DeskTopLaptop = 20,
        LorraRoSystem = 21,
        BrowserAccess = 22,
        MobileApp = 23,
        OtherDevice = 24,
        KindleFire = 25,
        Console = 26
    }

    /// <summary>
    /// UnKnown at 0 covers unset values. The numbering is separate from UserAccessingMedium, where
    /// macOS is 16 and iOS is 18, while here macOS is 4, so values cannot be cast between the two.
    /// </summary>
    public enum UserOS
    {
        UnKnown = 0,
        Android = 1,
        IOS = 2,
        Windows = 3,
        macOS = 4,
        watchOS = 5,
        Tizen = 6,
        tvOS = 7,
        Unix = 8,
        Linux = 9
    }
    #endregion
}
