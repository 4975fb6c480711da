/// <summary>
/// Texts and error codes shown before language.json is loaded (connection, maintenance, update and
/// disk-space dialogs, which can come up before the texts are there).
/// </summary>
public static class LanguageDefaults
{
    /// <summary>
    /// The four groups are created once, when the class is first used, and every text in them is a
    /// readonly field, so these defaults cannot be replaced at run time and are readable before
    /// language.json has loaded.
    /// </summary>
    public static readonly CommonTexts Common = new CommonTexts();
    public static readonly MaintenanceTexts Maintenance = new MaintenanceTexts();
    public static readonly UpdateTexts Update = new UpdateTexts();
    public static readonly FreeSpaceTexts FreeSpace = new FreeSpaceTexts();

    /// <summary>
    /// Texts for the connection-error and game-error dialogs and their buttons.
    /// </summary>
    public class CommonTexts
    {
        public readonly string ConnectionError = "Connection error";
        public readonly string DefaultConnectionErrorDescription1 = "There was an error connecting to the server. The game can't work without an active connection.";
        public readonly string DefaultConnectionErrorDescription2 = "Try to restart it in a few minutes or contact support.";
        public readonly string GameError = "Game error";
        public readonly string DefaultGameErrorDescription = "An error occurred in the game. Restart it, and if the error repeats, contact support.";
        /// <summary>
        /// These two are short error codes shown with an error, not sentences.
        /// </summary>
        public readonly string ExceptionErrorCode = "Exception";
        public readonly string TutorialErrorCode = "Tutorial";
        public readonly string ContactSupport = "Contact support";
        public readonly string Restart = "Restart";
        /// <summary>
        /// Abbreviated hour and minute units for a timer, in the same default language as the
        /// dialog texts.
        /// </summary>
        public readonly string TimerHour = "h.";
        public readonly string TimerMinute = "min.";
    }

    public class MaintenanceTexts
    {
        /// <summary>
        /// The five TextOfTechnicalWorks parts are separate strings, in the order of their numbers;
        /// part 3 ends with a colon.
        /// </summary>
        public readonly string Caption = "Maintenance";
        public readonly string TextOfTechnicalWorksPart1 = "The game servers are under maintenance.";
        public readonly string TextOfTechnicalWorksPart2 = "We are sorry for the inconvenience.";
        public readonly string TextOfTechnicalWorksPart3 = "The work will be over in:";
        public readonly string TextOfTechnicalWorksPart4 = "Please come back later.";
        public readonly string TextOfTechnicalWorksPart5 = "Thank you for your patience!";
    }

    public class UpdateTexts
    {
        public readonly string Caption = "Update";
        public readonly string CommonText = "A new version of the game is available.";
        /// <summary>
        /// Of these two lines, one is for an update that is required and the other for one that can
        /// be put off, going by their names.
        /// </summary>
        public readonly string AdditionalTextWhenUpdateIsRequired = "To go on playing, update the game.";
        public readonly string AdditionalTextWhenUpdateNotRequired = "Do you want to update the game now?";
        public readonly string Update = "Update";
        public readonly string Yes = "Yes";
        public readonly string No = "No";
    }

    public class FreeSpaceTexts
    {
        public readonly string Code = "Free space";
        public readonly string Attention = "Attention";
        public readonly string Description = "There is not enough free space on the device to load the game resources.";
        /// <summary>
        /// A composite format string whose {0} takes the number of megabytes:
        /// string.Format(DescriptionWithMb, 120) ends in "Free at least 120 MB."; Description is
        /// the same text without an amount.
        /// </summary>
        public readonly string DescriptionWithMb = "There is not enough free space on the device to load the game resources. Free at least {0} MB.";
    }
}
