/*
 * Concrete KMN with no added behaviour, so the abstract task base can be instantiated directly.
 */
namespace A {
    public class FMN : KMN {
        
        public FMN() {
        }
    }
}
