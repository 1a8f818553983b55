// Game state and sub-state a scene is entered with (GC.nextgs, GC.nextss); only these are named.
namespace Game
{
    public enum GS
    {
        GS_PLAYING
    }

    public enum SS
    {
        SS_PLAYING_LEVELINIT
    }
}
