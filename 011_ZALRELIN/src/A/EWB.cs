namespace A
{
    // Moved out of DeviceHelper_20Console.cs, which stays pending (it needs 011's IOKit layer),
    // so that 012's LPB can use these class GUIDs. Most come from the hidden string table BVB.
    public static class EWB
    {
        public static readonly System.Guid I = new System.Guid(0xA5DCBF10, 0x6530, 0x11D2, 0x90, 0x1F, 0x00, 0xC0, 0x4F, 0xB9, 0x51, 0xED);
        public static readonly System.Guid Z = new System.Guid(0x53F56307, 0xB6BF, 0x11D0, 0x94, 0xF2, 0x00, 0xA0, 0xC9, 0x1E, 0xFB, 0x8B);
        public static readonly System.Guid DL = new System.Guid(BVB.I(1));
        public static readonly System.Guid LL = new System.Guid(BVB.I(74));
        public static readonly System.Guid WL = new System.Guid(BVB.I(147));
        public static readonly System.Guid QL = new System.Guid(BVB.I(220));
        public static readonly System.Guid BL = new System.Guid(BVB.I(293));
        public static readonly System.Guid VL = new System.Guid(BVB.I(366));
        public static readonly System.Guid OL = new System.Guid(BVB.I(439));
        public static readonly System.Guid PL = new System.Guid(BVB.I(512));
        public static readonly System.Guid SL = new System.Guid(BVB.I(585));
        public static readonly System.Guid XL = new System.Guid(BVB.I(658));
        public static readonly System.Guid NL = new System.Guid(BVB.I(735));
        public static readonly System.Guid IL = new System.Guid(BVB.I(812));
        public static readonly System.Guid JL = new System.Guid(BVB.I(889));
        public static readonly System.Guid AL = new System.Guid(BVB.I(966));
        public static readonly System.Guid TL = new System.Guid(BVB.I(1039));
        public static readonly System.Guid HL = new System.Guid(0xF0B32BE3, 0x6678, 0x4879, 0x92, 0x30, 0xE4, 0x38, 0x45, 0xD8, 0x05, 0xEE);
    }
}
