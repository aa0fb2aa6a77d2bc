/*
 * Holds three values of independent types in settable properties, for passing them together as one
 * object. It is the three-value counterpart of Param2.
 */
namespace LansaNo.Utility {
    public class Param3<T1, T2, T3> {
        public T1 Param0 { get; set; }
        public T2 Param1 { get; set; }
        public T3 Param2 { get; set; }

        public Param3(T1 t1, T2 t2, T3 t3) {
            Param0 = t1;
            Param1 = t2;
            Param2 = t3;
        }
    }
}
