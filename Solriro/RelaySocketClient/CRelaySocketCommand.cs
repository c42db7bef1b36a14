namespace RelaySocketClient
{
    /// <summary>
    /// One command of a RelayServer session, handed to DRelaySocketSessionCallback. Nothing in
    /// the tool reads its contents.
    /// </summary>
    class CRelaySocketCommand
    {
    }
}
