using System.Collections.Generic;
using Airport2015.Data.XML;
using UnityEngine;
using Xunit;

namespace Airport2015.Tests {
  // The XML data's lists and vectors are '|'-separated (Scripts/Data/XML/Convert.cs).
  public class DataFormatTests {
    [Fact]
    public void VectorsAndListsAreReadFromPipeSeparatedText () {
      // Parts map to x, y, z in order; decimals and minus signs are kept.
      Assert.Equal (new Vector3 (1f, 2.5f, -3f), Convert.ToVector3 ("1|2.5|-3"));
      Assert.Equal (new List<int> { -1, 1, 5 }, Convert.ToIntList ("-1|1|5"));
    }
  }
}
