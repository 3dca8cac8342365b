/*
 * Five named context states: in array, in object, property, non-property, value.
 */
namespace LitJson {
    enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
