namespace A {



    /// <summary>
    /// Public interface exposing read-only Name, FullName and Extension strings, a read-write
    /// CreationTime, a bool, an int and one parameterless void method.
    /// </summary>
    public interface JRL {

        string Name {

            get;
        }

        string FullName {

            get;
        }

        string Extension {

            get;
        }

        System.DateTime CreationTime {

            get;

            set;
        }

        bool I {

            get;
        }

        int Z {

            get;
        }

        void DL();
    }
}
