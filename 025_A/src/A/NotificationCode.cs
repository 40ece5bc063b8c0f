/*
 * The codes start at 256, so Secondary is 257 and Tertiary is 258.
 */
namespace A
{
    internal enum NotificationCodes
    {
        Primary = 256,
        Secondary,
        Tertiary
    }
}
