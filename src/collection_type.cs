public enum collection_type:int
{
    /// <summary>
    /// none sits at -1, leaving sample, data and feed at 0, 1 and 2.
    /// </summary>
    collection_type_none = -1,
    collection_type_sample = 0,//样品
    collection_type_data,//资料
    collection_type_feed,//饲料
}
