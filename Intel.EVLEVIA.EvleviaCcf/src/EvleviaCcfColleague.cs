namespace Intel.EVLEVIA.EvleviaCcf
{
  /// <summary>
  /// A CCF user: the ID and name under which the user is known to the others.
  /// </summary>
  public class EvleviaCcfColleague
  {
    internal EvleviaCcfColleague(string id, string name)
    {
      ID = id;
      Name = name;
    }

    public string ID { get; private set; }

    public string Name { get; private set; }
  }

}  // end EvleviaCcf namespace
