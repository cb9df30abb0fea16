/// <summary>
/// Four chat channels with implicit values: Union 0, Global 1, Private 2, Match 3.
/// </summary>
public enum FootChatType
{
	Union,
	Global,
	Private,
	Match
}
