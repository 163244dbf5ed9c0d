/// <summary>
/// Enumerations for paint progress, review and share choices, shot kinds, skybox modes, UI layer
/// order and window kinds.
/// </summary>
public enum PaintState
{
    None = 0,
    Valid = 1,
    Complete = 2,
}

public enum ReviewType
{
    Defualt = 0,
    Picture = 1,
    Video = 2,
}

public enum SharePlatform
{
    Defualt = 0,
    Instagram = 1,
    Facebook = 2,
    LocalSave = 3,
}

/// <summary>
/// ShareType is internal, unlike the other enums, so code outside its assembly cannot see it.
/// </summary>
internal enum ShareType
{
    Download = 0,
    Ins = 1,
    Facebook = 2,
    More = 3,
}

public enum ShotType
{
    None = 0,
    Preview = 1,
    Capture = 2,
    Video = 3,
}

public enum SkyBoxType
{
    Tex = 0,
    Color = 1,
}

public enum UILayers
{
    Bottom = 0,
    Low = 1,
    Middle = 2,
    Upper = 3,
    Top = 4,
}

public enum WinType
{
    Tips = 0,
    Confirm = 1,
    Cancel = 2,
}
