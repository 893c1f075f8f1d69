using UnityEngine;

/// <summary>
/// The signed-in platform user, and the avatar once downloaded.
/// </summary>
public static class CurrentUser
{
    public static ulong ID;
    public static string UserName;
    public static string ImageUrl;

    private static Sprite avatar;

    public static Sprite GetTextureAvatar
    {
        get { return avatar; }
    }

    public static void SetTextureAvatar(Texture2D texture)
    {
        avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
