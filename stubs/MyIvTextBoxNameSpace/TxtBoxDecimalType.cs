// Stand-in for MyIvTextBoxNameSpace.TxtBoxDecimalType of the number text box library (no registry
// serves it): the base in which a number is shown.
namespace MyIvTextBoxNameSpace
{
    public enum TxtBoxDecimalType
    {
        Decimal,
        Hex,
        Binary,
        Base64
    }
}
