// The montage background of level 41's differences puzzle (SI "MGL41_BG"); Actions.C4_L10-C5_L09.cs only fades it
// in through its Fader, so it adds nothing to SpecialImg.
namespace Game
{
    public class Montage : SpecialImg
    {
    }
}
