/// <summary>
/// Gives a sprite whose atlas has arrived (by AtlasFetcherMgr) that atlas and its sprite name; a
/// sprite whose atlas is missing shows the "texture not found" sprite.
/// </summary>
public class AtlasMgr
{
    static AtlasMgr instance;

    public static AtlasMgr Instance
    {
        get
        {
            if (instance == null)
                instance = new AtlasMgr();
            return instance;
        }
    }

    public void DownLoadReply(UISprite sprite, string spriteName)
    {
        if (sprite == null)
            return;

        UIAtlas atlas = AtlasFetcherMgr.Instance.GetAtlas(spriteName);
        if (atlas == null)
        {
            atlas = AtlasFetcherMgr.Instance.GetAtlasByName(AtlasFetcherMgr.Instance.textureNotFound);
            spriteName = AtlasFetcherMgr.Instance.textureNotFound;
        }
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
    }
}
