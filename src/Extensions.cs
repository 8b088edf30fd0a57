/*
 * Declares the shared enums that the plugin's Android, Play Games, billing, social and ad code use
 * for screen anchors, dialog outcomes, result and status codes, states and options. There is no
 * logic here. Members with explicit values keep fixed integers, so casting a received int to the
 * enum gets the matching member. Members without explicit values count up from 0 in declaration
 * order, so inserting or reordering them changes their integers.
 */
using UnityEngine;

/// <summary>
/// Members run row by row over a three-by-three grid, so their implicit values go from 0 to 8; for
/// example, Middle is 4 and LowerRight is 8.
/// </summary>
public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}

/// <summary>
/// Implicit values go from YES = 0 to CLOSED = 5, so adding a member anywhere but the end shifts
/// the later ones.
/// </summary>
public enum AndroidDialogResult{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}

////Play Service

public enum AdroidActivityResultCodes
{
	/// <summary>
	/// These equal Android's Activity result constants, where success is -1 and cancel is 0.
	/// </summary>
	RESULT_OK                  = -1,
	RESULT_CANCELED            = 0,
	RESULT_FIRST_USER          = 1
}

public enum GP_GamesActivityResultCodes
{
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	/// <summary>
	/// The game-specific codes start at 10001, so they never collide with the three general codes
	/// above.
	/// </summary>
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}


public enum GoogleGender
{
	Unknown = 0,
	Male = 1,
	Female = 2
}

public enum GPConnectionState
{
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3
}

public enum GPBoardTimeSpan
{
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2
}

public enum GPAchievementType
{
	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1
}

public enum GPAchievementState
{
	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1,
	STATE_HIDDEN = 2
}

public enum GPCollectionType
{
	GLOBAL = 0,
	FRIENDS = 1
}

public enum GP_AppStateStatusCodes
{
	STATUS_OK = 0,
	STATUS_INTERNAL_ERROR = 1,
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	STATUS_DEVELOPER_ERROR = 7,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}


public enum GP_RTM_PackageType
{
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GP_RTM_ParticipantStatus
{
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6
}


public enum GP_RTM_RoomStatus
{
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3
}

public enum GP_RTM_MessageType
{
	Reliable = 0, 
	Unreliable = 1
}

public enum GooglePurchaseState
{
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2
}


public enum GPGameRequestType
{
	/// <summary>
	/// Numbering starts at 1, so default(GPGameRequestType) is 0 and matches no member.
	/// </summary>
	TYPE_GIFT = 1,
	TYPE_WISH = 2,
}

public enum APAndroidStore {
	GooglePlay,
	AmazonAppstore,
	SamsungApps
}

public enum GPLogLevel
{
	VERBOSE = 0,
	INFO = 1,
	WARNING = 2,
	ERROR = 3,
}

public enum GP_QuestSortOrder
{
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

public enum GP_QuestState
{
	/// <summary>
	/// These also start at 1, so a zero value names no quest state.
	/// </summary>
	STATE_UPCOMING = 1,
	STATE_OPEN = 2,
	STATE_ACCEPTED = 3,
	STATE_COMPLETED = 4,
	STATE_EXPIRED = 5,
	STATE_FAILED = 6
}


public enum InstagramPostResult {
	RESULT_OK = 0,
	NO_APPLICATION_INSTALLED = 1,
	USER_CANCELLED =2,
	SYSTEM_VERSION_ERROR = 3,
	INTERNAL_EXCEPTION = 4
}

public enum FacebookProfileImageSize {
	/// <summary>
	/// The names are lowercase, so ToString() gives lowercase text such as "large".
	/// </summary>
	large,
	normal,
	small,
	square
}

public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}
public enum AN_PlusBtnSize {
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}




/*
 * AdMob.
 */
public enum GADBannerSize
{
	/// <summary>
	/// Sizes start at 1, so 0 is not a valid banner size.
	/// </summary>
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}

public enum GADInAppResolution
{
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED
}
