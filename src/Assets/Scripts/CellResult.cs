/*
 * Holds one cell's result: symbol name, physical result and wild and scatter flags. ToString
 * writes all four on a single indented line ending in "},", so several cells can be joined into a
 * list.
 */
using System.Text;

namespace Assets.Scripts
{
    public class CellResult
    {
        public string SymbolName;
        public int ResultInPhysical;
        public bool IsWild;
        public bool IsScatter;

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("        Cell {");
            sb.Append("Symbol Name: " + SymbolName);
            sb.Append(", Result In Physical: " + ResultInPhysical);
            sb.Append(", Is Wild: " + IsWild);
            sb.Append(", Is Scatter: " + IsScatter);
            sb.AppendLine("},");
            return sb.ToString();
        }
    }
}
