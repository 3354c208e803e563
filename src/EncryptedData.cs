/// <summary>
/// Derives from NxEncryptedData without adding or overriding any member.
/// </summary>
public class EncryptedData : NxEncryptedData
{
}
