// The tests reach the library's internal classes (most of the parts' classes are internal).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
// The start creates the parts' watchers, several of which are internal (011's DeviceWatcher).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Start")]
