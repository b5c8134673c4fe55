/*
 * Builds a Relaxation for a grid size, 9 by default or the first argument parsed as an integer,
 * then fills and prints it.
 */
namespace SuDoku_Project
{
    class Program
    {
        public static void Main(string[] args)
        {
            int size = 9;
            if (args.Length > 0)
                size = int.Parse(args[0]);
            Relaxation relaxation = new Relaxation(size);
            relaxation.Get_SuDoku();
            relaxation.Print_Table();
            relaxation.Print_Sudoku();
        }
    }
}
