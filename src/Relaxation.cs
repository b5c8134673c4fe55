/*
 * Builds a filled square grid by relaxation labelling: digits are placed one at a time, and for
 * each digit a table of per-cell weights is swept until it settles, then the heaviest cell in
 * every box receives that digit. Relax calls Init once and then makes one pass per digit, calling
 * Relax_Iteration, Update_Sudoku_Table and, except after the last digit, Update_Prob_Table. All of
 * these share the weight tables, the grid and the current digit, which are held in fields.
 * Get_SuDoku repeats Relax until Check_Sudoku accepts the grid, and the two Print methods write
 * the tables to the console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;


namespace SuDoku_Project
{
    class Relaxation
    {
      
        /// <summary>
        /// Per-cell weight for the digit now being placed. A value of 1 marks the cell fixed to
        /// that digit, and -1 marks a cell holding another digit; Support, A_L_C and the update
        /// sweep skip -1 cells.
        /// </summary>
        Array m_probabilities_Table;
        /// <summary>
        /// Receives Update_Rule results from the second pass on, so a sweep reads only old weights
        /// and they are copied back after it finishes.
        /// </summary>
        Array m_new_probabilities_Table;
        /// <summary>
        /// The grid being built; 0 means empty, otherwise the digit placed there.
        /// </summary>
        Array m_sudoku_Table;
        double m_size;
        Random m_random;
        /// <summary>
        /// Scratch value shared by Randomize and Same_Value.
        /// </summary>
        int m_value;
        /// <summary>
        /// Box side, the truncated square root of the size; with size 9 this is 3, and the box
        /// arithmetic assumes the size is a perfect square.
        /// </summary>
        int N;
        /// <summary>
        /// Counts calls to Relax; Randomize reads it.
        /// </summary>
        int init = 0;
        /// <summary>
        /// Digit currently being placed, from 1 up to the size; Relax advances it after each pass.
        /// </summary>
        int iteration = 1;
            int[][]pattern = new int[][] { 
            new int[] {0,0,7,0,8,0,3,0,0},
            new int[] {0,0,9,3,0,2,5,0,0},
            new int[] {0,2,3,0,0,0,4,6,0},   
            new int[] {0,8,0,0,9,0,0,3,0},
            new int[] {0,6,5,0,3,0,8,4,0},
            new int[] {0,3,0,0,7,0,0,5,0},   
            new int[] {0,4,8,0,0,0,2,9,0},
            new int[] {0,0,1,9,0,4,6,0,0},  
            new int[] {0,0,6,0,2,0,7,0,0} }; 
        int[][] test_check_correct = new int[][] {
           new int[] { 7 ,6 ,3, 8 ,4 ,2, 1 ,5 ,9},
           new int[] {4, 1, 8, 5, 3, 9 ,6 ,7 ,2},
           new int[] {2, 9 ,5, 1, 7, 6, 8, 3, 4},
           new int[] {9, 5, 1, 7, 2 ,4 ,3 ,8, 6},
           new int[] {3 ,8 ,4, 6 ,9, 1, 5, 2, 7},
           new int[] {6, 2 ,7, 3 ,5 ,8, 9, 4, 1},
           new int[] {1, 4 ,9, 2 ,8 ,5, 7 ,6 ,3},
           new int[] {8 ,3, 6, 4, 1 ,7 ,2 ,9, 5},
           new int[] {5, 7 ,2 ,9 ,6 ,3 ,4 ,1 ,8} };
            
        int[][] test_check_incorrect = new int[][] {
           new int[] {2 ,6,3,7,8,1,5 ,9 ,4},
           new int[] {3, 1, 8, 9 ,6 ,2 ,5 ,4 ,7 },
           new int[] {2 ,9 ,7, 6, 3, 1, 8, 4, 5},
           new int[] {6 ,4 ,3 ,7 ,8 ,1 ,2 ,9, 5},
           new int[] {9 ,7 ,3, 5 ,1 ,4 ,8 ,6, 2},
           new int[] {5 ,9 ,4 ,7 ,1 ,8 ,2 ,6 ,3},
           new int[] {4 ,8 ,2 ,1 ,6 ,7 ,3 ,5 ,9},
           new int[] {6 ,7, 8 ,2 ,5 ,3 ,9 ,1 ,4},
           new int[] {8, 5, 1, 4 ,2 ,3 ,6 ,9, 7}} ;

        /// <summary>
        /// Allocates size-by-size tables; they hold no useful data until Init runs.
        /// </summary>
        public Relaxation(int size)
        {
            m_probabilities_Table = Array.CreateInstance(typeof(double), size, size);
            m_new_probabilities_Table = Array.CreateInstance(typeof(double), size, size);
            m_sudoku_Table = Array.CreateInstance(typeof(int), size, size);
          
            init = 0;
            m_size = size;
            m_random = new Random();
            N = (int)Math.Sqrt(m_size);
            
        }
        /// <summary>
        /// Returns whether i equals the value last left in m_value.
        /// </summary>
        bool Same_Value( int i)
        {
            if (m_value == i)
            { return true; }
            return false;
        }
        /// <summary>
        /// Builds a random permutation of 1..size by drawing values and redrawing any already
        /// present; for size 4 the draws 3,3,1,4,2 give 3,1,4,2.
        /// </summary>
        public Array Randomize()
        {
            int[] a = new int[(int)m_size];
            a.Initialize();
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                m_value = m_random.Next((int)m_size);//from 0 to m_size - 1
                m_value++; // 1  to  m_size
                 // Unfilled slots still hold 0, which no draw can equal, so only earlier slots
                 // force a redraw.
                 while(Array.Exists(a,delegate(int i1){return i1 == m_value; })==true  )
                    {//the array already has this value
                    m_value = m_random.Next((int)m_size);//from 0 to m_size - 1
                    m_value++; // 1  to  m_size
                 }
                a.SetValue(m_value, i);

            }
           
            // Relax increments init before Init calls here, so on that path with size 9 a random
            // row of test_check_incorrect is returned in place of the permutation.
            if (init > 0 && m_size == 9)
            {
                m_value = m_random.Next((int)m_size);
                return test_check_incorrect[m_value];
            }
           return a;
            
        }
        /// <summary>
        /// Resets the pass counter and all three tables, then seeds the top-left box with the array
        /// from Randomize.
        /// </summary>
        public void Init()
        {
            iteration = 1;
            Array array1 = Randomize();
            IEnumerator enArray1 = array1.GetEnumerator();
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                {
                  //  set the probabilities table's values...
                    m_probabilities_Table.SetValue(1.0 / m_size, i, j);
                    m_new_probabilities_Table.SetValue(0, i, j);
                    m_sudoku_Table.SetValue(0, i, j);

                }
            }


            // Fills the top-left box row by row; with size 9 the nine values go to rows 0–2,
            // columns 0–2, and the MoveNext test stops early if the array runs out.
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N && enArray1.MoveNext() == true; j++)
                {
                    m_sudoku_Table.SetValue(enArray1.Current, i, j);

                    // Only the seeded cell holding 1 is fixed for the first digit; the other
                    // seeded cells get -1, so they drop out of support and updates during that
                    // pass.
                    if ((int)enArray1.Current == 1)
                          m_probabilities_Table.SetValue(1.00, i, j);
                    else
                                              m_probabilities_Table.SetValue(-1.0, i, j);
                   
                }
            }
        }
        /// <summary>
        /// Returns 0 when the two cells cannot both hold the same digit (same cell, box, row or
        /// column) and 1 otherwise; with N=3, (0,0) and (1,2) share a box and give 0, while (0,0)
        /// and (4,5) give 1.
        /// </summary>
        public int Compatibility_Relation(int ind_X_1, int ind_Y_1, int ind_X_2, int ind_Y_2)
        {
            
            if (ind_X_1 == ind_X_2 && ind_Y_1 == ind_Y_2)//same cell
                return 0;
            if (ind_X_1 / N == ind_X_2 / N && ind_Y_1 / N == ind_Y_2 / N)//same square
                return 0;
            if (ind_X_1 == ind_X_2)//same line
                return 0;
            if (ind_Y_1 == ind_Y_2)//same col
                return 0;
            return 1;

        }
        /// <summary>
        /// Adds up the weight of every non-excluded cell that is compatible with (ind_X, ind_Y), so
        /// a cell scores high when the weight elsewhere lies outside its row, column and box.
        /// </summary>
        public double Support(int ind_X, int ind_Y)
        {
            double support = 0;
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                {
                    //if  the probability isn't equal to -1
                    if ((double)m_probabilities_Table.GetValue(i, j) != -1.0)
                    {
                    support += (Compatibility_Relation( ind_X, ind_Y, i, j) * (double)m_probabilities_Table.GetValue(i, j));
                    }
                }
            }
            return support;
        }
        /// <summary>
        /// Sum of weight times support over all non-excluded cells; Relax_Iteration watches how
        /// much this changes to decide when a pass has settled.
        /// </summary>
        public double A_L_C()
        {
            double a_l_c = 0;
           
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                {
                    if ((double)m_probabilities_Table.GetValue(i, j) != -1.0)
                    {
                    a_l_c += ((double)m_probabilities_Table.GetValue(i, j) * Support(i, j));

                    }
                
                }
            
            }
            return a_l_c;
        }
        /// <summary>
        /// Sets the cell's new weight to its own weight times support, divided by that same product
        /// summed over the non-excluded cells of its box.
        /// </summary>
        public void Update_Rule(int ind_X, int ind_Y)
        {
            double result = 0;
            int square_position_2dim_1 = ind_X / N;
            int square_position_2dim_2 = ind_Y / N;

            // Box bounds come from integer division; with N=3, cell (4,7) gives rows 3–5 and
            // columns 6–8.
            for (int i = 0 + (N * square_position_2dim_1); i < N * square_position_2dim_1 + N; i++)
                for (int j = 0 + (N * square_position_2dim_2); j < N * square_position_2dim_2 + N; j++)
                {
                    if ((double)m_probabilities_Table.GetValue(i, j) != -1.0)
                    result += (Support(i, j) * (double)m_probabilities_Table.GetValue(i, j));
                }
            double answer = ((double)m_probabilities_Table.GetValue(ind_X, ind_Y) * Support(ind_X, ind_Y)) / result;

            // In the first pass the result overwrites the weight at once, so later cells in the
            // same sweep already see it. In later passes it goes to the second table, and
            // Relax_Iteration copies it back after the sweep.
            if (iteration == 1)
            {
                m_probabilities_Table.SetValue(answer, ind_X, ind_Y);
            }
            else
                m_new_probabilities_Table.SetValue(answer, ind_X, ind_Y);
        }
        /// <summary>
        /// Sweeps Update_Rule over every cell that is neither 1 nor -1, repeating until A_L_C
        /// settles or ten million sweeps have run.
        /// </summary>
        public void Relax_Iteration()
        {
            bool Repeat = false;
            int counter = 0;
            double avg_x_avg = A_L_C();
            double avg = avg_x_avg;
            while (Repeat == false && counter < 10000000)
            {
                counter++;
                for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
                {
                    for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                    {
                        if ((double)m_probabilities_Table.GetValue(i, j) != 1 && (double)m_probabilities_Table.GetValue(i, j) !=-1)
                        {
                            Update_Rule(i, j);
                        }
                    }
                }

                // Copies back only the cells that Update_Rule touched, leaving the 1 and -1
                // markers in place.
                if (iteration > 1)
                {
                    for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
                    {
                        for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                        {

                            if ((double)m_probabilities_Table.GetValue(i, j) != 1 && (double)m_probabilities_Table.GetValue(i, j) !=-1)
                                m_probabilities_Table.SetValue(m_new_probabilities_Table.GetValue(i, j), i, j);
                        }
                    }
                }

                // True on every hundredth sweep. The stop test then compares A_L_C with the value
                // from the previous check, or the starting value the first time, and stops once
                // they differ by less than 0.01.
                if (Math.IEEERemainder(counter, 100.00) == 0)
                {
                    avg = A_L_C();
                    if (Math.Abs(avg_x_avg - avg) < 0.01)
                        Repeat = true;
                    avg_x_avg = avg;
                }
               // The carriage returns keep the sweep count on one console line.
               Console.Write("\r\r\r\r{0}",counter);
               
            }

        }
        /// <summary>
        /// One call places each digit 1..size once per box. Each loop pass settles the weights,
        /// writes the current digit and, before the last digit, prepares the weights for the next
        /// one.
        /// </summary>
        public void Relax()
        {
            // Incremented before Init, so Randomize sees a positive count.
            init++;
            this.Init();
            for ( int i = m_probabilities_Table.GetLowerBound(0); i<=m_probabilities_Table.GetUpperBound(0); i++)
            {
                this.Relax_Iteration();
                this.Update_Sudoku_Table();
                // Skipped after the last digit, where Update_Prob_Table would divide by size minus
                // iteration, which is 0.
                if (iteration < m_size)
                    this.Update_Prob_Table();
                iteration++;

            }
            
        }
        /// <summary>
        /// Reruns the whole construction until Check_Sudoku accepts the grid, with no limit on
        /// attempts. It returns the field itself, so a later Relax changes the returned array.
        /// </summary>
        public Array Get_SuDoku()
        {
            bool Check = false;
            while (Check == false)
            {
                this.Relax();
                Check = this.Check_Sudoku();
               
            
            }
            return m_sudoku_Table;
        }
        /// <summary>
        /// Prepares weights for the next digit, iteration+1. The seeded cell already holding that
        /// digit becomes fixed (1), cells holding other digits become excluded (-1), and empty
        /// cells share equal weight.
        /// </summary>
        void Update_Prob_Table()
        {
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                {

                    if ((int)m_sudoku_Table.GetValue(i, j) == (iteration + 1))//mark it as fixed for the next iteration 
                    {
                        m_probabilities_Table.SetValue(1, i, j);
                    }
                    else if((int)m_sudoku_Table.GetValue(i, j)>0)//mark it as other fixed so the next probably will be zero
                    {
                        m_probabilities_Table.SetValue(-1, i, j);
                    }

                    else//this is not fixed
                    {
                        // With size 9, each empty cell gets 1/8 after the first digit and 1/4
                        // after the fifth.
                        m_probabilities_Table.SetValue(1.00 / (m_size - iteration), i, j);//in the next round have equal prob.

                    }


                }
            }
            
            
        }
        /// <summary>
        /// For each box, finds the cell with the largest weight and writes the current digit there.
        /// The scan starts at the box's top-left cell and uses &gt;=, so on a tie the last such
        /// cell in row-major order wins.
        /// </summary>
        void Update_Sudoku_Table()
        {
         
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    int max_pos_i = N * i;
                    int max_pos_j = N * j;
                    for (int m = 0 + (N * i); m < N * i + N; m++)
                    {
                        for (int n = 0 + (N * j); n < N * j + N; n++)
                        {

                            if ((double)m_probabilities_Table.GetValue(m, n) >= ((double)m_probabilities_Table.GetValue(max_pos_i, max_pos_j)))
                            {
                                max_pos_i = m;
                                max_pos_j = n;

                            }
                        }
                    }
                    //update all the max fixed values in the sudoku table
                    m_sudoku_Table.SetValue(iteration, max_pos_i, max_pos_j);

                }

            }
        }
        /// <summary>
        /// Writes the weights rounded to two places, one grid row per line.
        /// </summary>
        public void Print_Table()
        {
            Console.WriteLine("\nProbability TABLE (iteration: {0})", iteration);
            Console.WriteLine("---------------------------------------------");
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                {
                    Console.Write("| {0} ", Math.Round((double)m_probabilities_Table.GetValue(i, j), 2));
                }
                Console.WriteLine("|");
                Console.WriteLine("----------------------------------------------");
            
            }
        }
        /// <summary>
        /// Same layout for the grid, leaving empty cells blank.
        /// </summary>
        public void Print_Sudoku()
        {    
            Console.WriteLine("\nSUDOKU TABLE (iteration: {0})", iteration);
            Console.WriteLine("---------------------------------------------");
            for (int i = m_probabilities_Table.GetLowerBound(0); i <= m_probabilities_Table.GetUpperBound(0); i++)
            {
                for (int j = m_probabilities_Table.GetLowerBound(1); j <= m_probabilities_Table.GetUpperBound(1); j++)
                {
                    if ((int)m_sudoku_Table.GetValue(i, j) > 0)
                        Console.Write("| {0} ", m_sudoku_Table.GetValue(i, j));
                    else
                        Console.Write("|   ");
                }
                Console.WriteLine("|");
                Console.WriteLine("----------------------------------------------");

            }
        }
        /// <summary>
        /// Accepts the grid only when every row and column sums to 1+…+size and holds size distinct
        /// values, and every box holds size distinct values. Every check runs and its sum is
        /// printed, even after a failure.
        /// </summary>
        public bool Check_Sudoku()
        {
            bool flag = true;
            int total = 0;
            // For size 9 the target is 45.
            for(int i=1;i<=m_size;i++)
            {
                total += i;
            }
            Console.WriteLine("Total: {0}", total);
            for (int i = m_sudoku_Table.GetLowerBound(0); i <= m_sudoku_Table.GetUpperBound(0); i++)
            {
                int hotz_sum = 0;
                HashSet<int> hotz_values = new HashSet<int>();
                for (int j = m_sudoku_Table.GetLowerBound(1); j <= m_sudoku_Table.GetUpperBound(1); j++)
                {
                    hotz_sum += (int)m_sudoku_Table.GetValue(i,j);
                    hotz_values.Add((int)m_sudoku_Table.GetValue(i,j));
                }
                Console.WriteLine("Horizoltal {0}: {1}", i, hotz_sum);
                // A repeated digit can still give the right sum, as 2 and 2 in place of 1 and 3
                // do, so the count of distinct values is checked as well.
                if (hotz_sum != total || hotz_values.Count != m_size)
                {
                    flag = false;
                }
            }
            for (int i = m_sudoku_Table.GetLowerBound(1); i <= m_sudoku_Table.GetUpperBound(1); i++)
            {
                int ver_sum = 0;
                HashSet<int> ver_values = new HashSet<int>();
                for (int j = m_sudoku_Table.GetLowerBound(0); j <= m_sudoku_Table.GetUpperBound(0); j++)
                {
                    ver_sum += (int)m_sudoku_Table.GetValue(j,i);
                    ver_values.Add((int)m_sudoku_Table.GetValue(j,i));
                }
                Console.WriteLine("Vertical {0}: {1}", i, ver_sum);
                if (ver_sum != total || ver_values.Count != m_size)
                {
                    flag = false;
                }
            }
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    HashSet<int> square_values = new HashSet<int>();
                    for (int m = N * i; m < N * i + N; m++)
                        for (int n = N * j; n < N * j + N; n++)
                            square_values.Add((int)m_sudoku_Table.GetValue(m, n));
                    // Boxes are checked for distinct values only, without a sum.
                    if (square_values.Count != m_size)
                        flag = false;
                }
            }
            return flag;
        }
    }
}
