namespace com.miletra.authority.actors
{
    /// <summary>
    /// Kinds of actor entity, passed as an int where ActorManager takes one (findUser(1, code)
    /// elsewhere in the project looks a user up by code).
    /// </summary>
    public enum EntityTypes
    {
        User = 1
    }
}
