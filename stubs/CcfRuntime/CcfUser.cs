// Stand-in for the outside CCF collaboration runtime: the identity of a CCF user (the associate
// contract that the runtime hands its clients).
namespace CcfRuntime
{
    public sealed class CcfUser
    {
        public CcfUser(string id, string name, byte[] avatar)
        {
            Id = id;
            Name = name;
            Avatar = avatar;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public byte[] Avatar { get; private set; }
    }
}
