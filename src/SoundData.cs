/// <summary>
/// Integer ids passed to SoundManager to pick sounds. OneBomb defaults to 0, and the rest run from
/// 1 to 15. They are mutable static fields, not constants.
/// </summary>
public static class SoundData
{
    public static int OneBomb;
    public static int MoreBombs=1;
    public static int Scare1=2;
    public static int Scare2=3;
    public static int Scare3=4;
    public static int MainMenuTheme=5;
    public static int FootstepTheme=6;
    public static int IngameTheme=7;
    public static int DropBoard=8;
    public static int GongSound=9;
    public static int LiftBoard=10;
    public static int Hush = 11;
    public static int BloodSeed = 12;
    public static int KeyFound = 13;
    public static int Ghost1 = 14;
    public static int Ghost2 = 15;
}
