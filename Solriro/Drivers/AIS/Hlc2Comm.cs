/*
 * Declares an empty class with no members in the AIS driver namespace.
 */
namespace Solriro.Drivers.AIS {
    class Hlc2Comm {

    }
}
