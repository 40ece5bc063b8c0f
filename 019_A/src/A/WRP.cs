/*
 * Root over HIN that holds the SRP, XRP, NRP and BRP collections and an IRP capability flag set,
 * FB.
 */
namespace A {
    public interface WRP : HIN {
        SRP EJ {
            get;
        }
        XRP BO {
            get;
        }
        NRP CT {
            get;
        }
        BRP UT {
            get;
        }
        IRP FB {
            get;
        }
    }
}
