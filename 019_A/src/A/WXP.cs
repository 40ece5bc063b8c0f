using System;
namespace A {
    public interface WXP {
        string I {
            get;
        }
        string Z {
            get;
        }
        DateTime DL {
            get;
        }
        YMP WL {
            get;
        }
        bool QL {
            get;
        }
        void LL();
    }
}
