/*
 * Checks Relaxation with xUnit facts covering the program's printed output, a filled 9x9 grid,
 * Check_Sudoku's refusal of bad grids, and zero compatibility between cells that share a row,
 * column or box. The shared helper passes a grid only if each row, column and box holds 1 to size
 * exactly once.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SuDoku_Project.Tests
{
    public class RelaxationTests
    {
        static void Assert_Valid_Grid(Array table, int size)
        {
            // n is the box side, so size must be a perfect square; for 9, n is 3.
            int n = (int)Math.Sqrt(size);
            int[] all = Enumerable.Range(1, size).ToArray();
            Assert.Equal(size, table.GetLength(0));
            Assert.Equal(size, table.GetLength(1));
            for (int i = 0; i < size; i++)
            {
                Assert.Equal(all, Enumerable.Range(0, size).Select(j => (int)table.GetValue(i, j)).OrderBy(v => v));
                Assert.Equal(all, Enumerable.Range(0, size).Select(j => (int)table.GetValue(j, i)).OrderBy(v => v));
                // For box i, index k maps to row n*(i/n)+k/n and column n*(i%n)+k%n; with size 9,
                // i=5 and k=4 give row 4, column 7.
                Assert.Equal(all, Enumerable.Range(0, size).Select(k => (int)table.GetValue(n * (i / n) + k / n, n * (i % n) + k % n)).OrderBy(v => v));
            }
        }

        [Fact]
        public void Main_Prints_A_Valid_4x4_Sudoku_And_The_Probability_Table()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is redirected so Main's text can be parsed, and the finally block
            // restores the original writer even if Main throws.
            Console.SetOut(output);
            try
            {
                Program.Main(new string[] { "4" });
            }
            finally
            {
                Console.SetOut(console);
            }
            string text = output.ToString();
            Assert.Contains("Probability TABLE", text);
            // Only text after the last SUDOKU TABLE header is read, and only lines starting with a
            // bar count as rows, so the probability table printed earlier is skipped.
            string[] rows = text.Substring(text.LastIndexOf("SUDOKU TABLE"))
                .Split('\n').Where(line => line.StartsWith("|")).ToArray();
            int[,] grid = new int[rows.Length, rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                int[] values = rows[i].Split(new[] { '|', ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                for (int j = 0; j < values.Length; j++)
                    grid[i, j] = values[j];
            }
            Assert_Valid_Grid(grid, 4);
        }

        [Fact]
        public void Get_SuDoku_Fills_A_Valid_9x9_Grid()
        {
            Assert_Valid_Grid(new Relaxation(9).Get_SuDoku(), 9);
        }

        [Fact]
        public void Check_Sudoku_Refuses_A_Partial_Grid_And_Repeats_In_A_Row_Column_Or_Box()
        {
            Relaxation relaxation = new Relaxation(4);
            relaxation.Init();
            // After Init alone, before Get_SuDoku, the check must fail.
            Assert.False(relaxation.Check_Sudoku());
            Array table = relaxation.Get_SuDoku();
            // The first grid repeats values in rows, the second in columns, and the third has
            // valid rows and columns but repeats inside boxes.
            int[][,] grids =
            {
                new int[,] { { 1, 4, 1, 4 }, { 2, 3, 2, 3 }, { 3, 2, 3, 2 }, { 4, 1, 4, 1 } },
                new int[,] { { 1, 2, 3, 4 }, { 4, 3, 2, 1 }, { 1, 2, 3, 4 }, { 4, 3, 2, 1 } },
                new int[,] { { 1, 2, 3, 4 }, { 2, 3, 4, 1 }, { 3, 4, 1, 2 }, { 4, 1, 2, 3 } }
            };
            foreach (int[,] grid in grids)
            {
                // Each bad grid is copied flat over the array Get_SuDoku returned, and then the
                // check runs again.
                Array.Copy(grid, table, grid.Length);
                Assert.False(relaxation.Check_Sudoku());
            }
        }

        [Fact]
        public void Compatibility_Relation_Is_Zero_For_Same_Cell_Box_Row_Or_Column()
        {
            Relaxation relaxation = new Relaxation(9);
            Assert.Equal(0, relaxation.Compatibility_Relation(4, 4, 4, 4));
            Assert.Equal(0, relaxation.Compatibility_Relation(3, 3, 5, 4));
            Assert.Equal(0, relaxation.Compatibility_Relation(1, 0, 1, 8));
            Assert.Equal(0, relaxation.Compatibility_Relation(0, 2, 7, 2));
            // Cells (0,0) and (4,5) share no row, column or 3x3 box, so the relation is 1.
            Assert.Equal(1, relaxation.Compatibility_Relation(0, 0, 4, 5));
        }
    }
}
