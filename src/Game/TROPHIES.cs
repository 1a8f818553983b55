// The 14 trophies (CONSTS.NUMTROPHIES); the value indexes trophywon, trophyshown, TROPHYNAME,
// Suitcase.srTrophies and the terms Trophy/TrophyNN.
namespace Game
{
    public enum TROPHIES
    {
        TR_COMPLETELEVEL1,
        TR_COMPLETECHAPTER1,
        TR_COMPLETECHAPTER2,
        TR_COMPLETECHAPTER3,
        TR_COMPLETECHAPTER4,
        TR_COMPLETECHAPTER5,
        TR_COMPLETECHAPTER6,
        TR_FINDALLMICE,
        TR_EARNALLCHECKMARKS,
        TR_COMPLETEALLCHALLENGES,
        TR_COLLECTALLHOURGLASSES,
        TR_COLLECTALLPHOTOS,
        TR_PURCHASEALLARTIFACTS,
        TR_WATCHCREDITS
    }
}
