namespace CaltaFen.ROL.UserService
{
    /// <summary>
    /// 邀请码的查找；IRoInviteCodeManager 在其上增加增删改
    /// </summary>
    public interface IRoInviteCodeFind
    {
    }
}
