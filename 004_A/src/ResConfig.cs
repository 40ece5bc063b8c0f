/*
 * Wraps a ResConfigFlags. The default configuration is the one whose qualifier string is empty,
 * and ToString shows it as DEFAULT.
 */
namespace A
{
    public class ResConfig
    {
        private ResConfigFlags flags;

        public ResConfig(ResConfigFlags flags)
        {
            this.flags = flags;
        }

        public ResConfigFlags GetFlags()
        {
            return this.flags;
        }

        public bool IsDefault()
        {
            return this.flags.GetQualifiers().Equals(string.Empty);
        }

        public override string ToString()
        {
            return this.flags.ToString();
        }
    }
}
