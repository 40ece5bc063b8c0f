/*
 * Holds one value of a resource entry together with the configuration it applies to and the
 * TypeStruct that owns it; TypeStruct keys these by the configuration's flags.
 */
namespace A
{
    public class KeyStruct
    {
        private ResConfig config;

        private TypeStruct typeStruct;

        private XF value;

        public KeyStruct(ResConfig keyId, TypeStruct typeStruct, XF dataStruct)
        {
            this.config = keyId;
            this.typeStruct = typeStruct;
            this.value = dataStruct;
        }

        public ResConfig GetConfig()
        {
            return this.config;
        }

        public TypeStruct GetTypeStruct()
        {
            return this.typeStruct;
        }

        public XF Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
