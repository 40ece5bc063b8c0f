namespace A {
    public interface VRP {
        int NL {
            get;
        }
        string IB {
            get;
        }
        string DS {
            get;
        }
        PRP LS {
            get;
        }
        ORP YP {
            get;
        }
    }
}
