public enum ProtocolID : byte
{
	Login = 0
}
