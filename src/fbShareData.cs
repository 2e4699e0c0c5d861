/// <summary>
/// Plain structs of share and invite settings, each holding an enable flag, a url and image or text
/// fields.
/// </summary>
public struct st_FbFeedShareData
{
    public bool enable;
    public string url;
    public string title;
    public string caption;
    public string Description;
    public string imageurl;
}

public struct st_FbInviteData
{
    public bool enable;
    public string url;
    public string imgurl;
}

/// <summary>
/// Holds the same fields as the feed share data except the caption.
/// </summary>
public struct st_FbLinkShareData
{
    public bool enable;
    public string url;
    public string title;
    public string Description;
    public string imageurl;
}
