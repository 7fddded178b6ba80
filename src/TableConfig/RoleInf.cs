namespace TableConfig
{
    /// <summary>
    /// One Role of RoleConfig.xml: its ID, its type (0 for the player body roles) and its models.
    /// </summary>
    public class RoleInf
    {
        public int ID;
        public int type;
        public string low_mode;
        public string high_mode;
        public string npc_mode;
    }
}
