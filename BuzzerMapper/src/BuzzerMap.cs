using System.Collections.Generic;
using System.Linq;

namespace BuzzerMapper
{
    /// <summary>
    /// The string mapped to each buzzer, one entry a buzzer.
    /// </summary>
    public class BuzzerMap
    {
        public const int BuzzerCount = 4;

        public List<string> BuzzMap { get; } = Enumerable.Repeat("", BuzzerCount).ToList();
    }
}
