// Stand-in for the MasterAudio audio package: src/ only imports its namespace
// (using DarkTonic.MasterAudio;) and calls none of its members, so the namespace holds just
// its main type.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio { }
}
