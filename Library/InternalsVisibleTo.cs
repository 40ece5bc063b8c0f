// The tests reach the library's internal classes (most of the parts' classes are internal).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
