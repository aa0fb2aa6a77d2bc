/*
 * Holds two values of independent types in settable properties, for passing them together as one
 * object.
 */
namespace LansaNo.Utility {
    public class Param2<T1, T2> {
        public T1 Param0 { get; set; }
        public T2 Param1 { get; set; }

        public Param2(T1 t1, T2 t2) {
            Param0 = t1;
            Param1 = t2;
        }
    }
}
