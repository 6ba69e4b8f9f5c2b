namespace NorreTor.Design.Farmework
{
    /// <summary>
    /// Values follow declaration order, so Failure is 0, the default.
    /// </summary>
    public enum Status
    {
        Failure,    // 表示动作执行失败
        Success,    // 表示动作执行成功
        Running,     // 表示动作正在执行中
        Resting,  //积极/激活动作，用于复合节点
        Error,   // 表示节点执行过程中出现错误
        Optional,   // 表示节点是可选的
    }
}
