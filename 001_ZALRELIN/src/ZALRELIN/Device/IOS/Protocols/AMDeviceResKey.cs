/*
 * Bit flags choosing device data kinds; UserDatabases (115) is every flag except Photo and Media.
 */
namespace ZALRELIN.Device.IOS.Protocols {
    [System.Flags]
    public enum AMDeviceResKey {
        AddressBook = 1,
        SMS = 2,
        Photo = 4,
        Media = 8,
        Calendar = 16,
        CallHistory = 32,
        Camera = 64,
        UserDatabases = 115,
    }
}
