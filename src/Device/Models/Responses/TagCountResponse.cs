/*
 * Response holding a tag count. Parse reads the whole string with int.Parse, so non-numeric text
 * throws FormatException and out-of-range values throw OverflowException.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public class TagCountResponse : IResponse
    {
        public TagCountResponse(int count)
        {
            Count = count;
        }

        public int Count { get; }
        public override string ToString()
        {
            return Count.ToString();
        }

        public static TagCountResponse Parse(string str)
        {
            var tagsCount = int.Parse(str);
            return new TagCountResponse(tagsCount);
        }
    }
}
