/// <summary>
/// Holds the fixed strings shared by the game: the command words TextInput accepts and
/// GameController switches on, the channel state names kept by TVController, and the help lines
/// printed at start and on the help command.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Lists the command words TextInput accepts; a first word outside this array is logged as
    /// unknown and never reaches GameController. It can name the constants declared below because
    /// they are compile-time constants.
    /// </summary>
    public static readonly string[] commands = {CMD_INTERCEPT, CMD_MESSAGE, CMD_BLOCK_TRACKING, CMD_HELP, CMD_QUIT, CMD_SHUTDOWN, CMD_REPLAY};
    
    public const string CMD_INTERCEPT = "intercept";
    public const string CMD_MESSAGE = "message";
    public const string CMD_BLOCK_TRACKING = "block";
    public const string CMD_HELP = "help";
    public const string CMD_QUIT = "quit";
    public const string CMD_SHUTDOWN = "shutdown";
    public const string CMD_REPLAY = "replay";

    /// <summary>
    /// STATE_MESSAGE has the same text as CMD_MESSAGE, but state strings are only compared against
    /// TVController's state and command strings only against the typed first word.
    /// </summary>
    public const string STATE_NORMAL = "normal";
    public const string STATE_INTERCEPTED = "intercepted";
    public const string STATE_STABILIZED = "stabilized";
    public const string STATE_MESSAGE = "message";
    public const string STATE_POOF = "poof";

    /// <summary>
    /// Logged one line at a time in this order; the color tags are Unity rich text shown by the log
    /// Text.
    /// </summary>
    public static readonly string[] help = {HELP_1, HELP_2, HELP_3, HELP_4, HELP_5, HELP_6, HELP_7, HELP_8, HELP_9, HELP_10, HELP_11, HELP_12};

    public const string HELP_1 = "Your goal is to intercept each channel, and spread";
    public const string HELP_2 = "your message in it.";
    public const string HELP_3 = "The actions are timed and not instant. Commands:";
    public const string HELP_4 = "<color=orange>intercept + channel_id</color> - intercept channel";
    public const string HELP_5 = "<color=orange>message + channel_id</color> - spread message on channel";
    public const string HELP_6 = "<color=orange>block + channel_id</color> - block when your connection is";
    public const string HELP_7 = "being tracked on channel";
    public const string HELP_8 = "<color=orange>shutdown</color> - use to shutdown all channels ONLY when";
    public const string HELP_9 = "all had already spread the message";
    public const string HELP_10 = "<color=orange>help</color> - show this help again";
    public const string HELP_11 = "<color=orange>replay</color> - replay the game";
    public const string HELP_12 = "<color=orange>quit</color> - quit game";
}
