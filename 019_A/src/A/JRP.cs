/*
 * Specializes MRP to QMP items and adds a Z taking an int and a Contains taking a group id.
 */
namespace A
{
    public interface JRP : MRP<QMP> {
        QMP Z(int I);
        bool Contains(int groupid);
    }
}
