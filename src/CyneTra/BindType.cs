namespace CyneTra
{
    /// <summary>
    /// How an EffectBind is placed on its target.
    /// </summary>
    public enum BindType
    {
        none,//放一次
        follow,//跟随骨骼
    }
}
