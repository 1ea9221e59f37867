namespace Intel.EVLEVIA.EvleviaCcf
{
  /// <summary>
  /// A CCF user as the runtime shows it: ID, name and avatar picture. Peers found online, the
  /// party of a conversation and this machine's own user are associates.
  /// </summary>
  public class EvleviaCcfAssociate
  {
    internal EvleviaCcfAssociate(string id, string name, byte[] avatar)
    {
      ID = id;
      Name = name;
      Avatar = avatar;
    }

    public string ID { get; private set; }

    public string Name { get; private set; }

    public byte[] Avatar { get; private set; }
  }

}  // end EvleviaCcf namespace
