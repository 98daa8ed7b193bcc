/// <summary>
/// Animation states of the detective (Character) and the witness.
/// </summary>
public enum StanCharacter
{
    none,
    idle,
    IdleAndCloud,
    IdleToWalk,
    IdleToTalk,
    IdleToLook,
    IdleToWalkMagn,
    IdleToPhoto,
    Whistle,
    WhistleNew,
    LookMapScratch,
    WriteOffice,
    Reel,
    JumpFail,
    Happy,
    Throw,
    Run
}
