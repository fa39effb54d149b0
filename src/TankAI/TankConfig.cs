namespace TankAI
{
    /// <summary>
    /// A personality's build: its gun, magazine and turret choices index TankShooting's tables.
    /// </summary>
    public class TankConfig
    {
        public class Upgrade
        {
            public int value;
            public Upgrade(int value) { this.value = value; }
        }

        public string name;
        public Upgrade gun;
        public Upgrade magazine;
        public Upgrade turret;

        public TankConfig(string name, int gun, int magazine, int turret, int armor, int heal, int unleash, int resurrect)
        {
            this.name = name;
            this.gun = new Upgrade(gun);
            this.magazine = new Upgrade(magazine);
            this.turret = new Upgrade(turret);
        }
    }
}
