/*
 * Contract exposing one read-write string property, SortName.
 */
namespace A {
	internal interface UDO {
        string SortName {
            get;
            set;
        }

    }
}
