using System;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.quickdiff
{
	/// <summary> 
	/// Finds a longest common subsequence, using the algorithm from
	/// "An O(ND) Difference Algorithm and Its Variations", by Eugene W. Myers
	/// in Algorithmica, 1986. 
	/// </summary> 
	public class LCS {

    /// <summary>
    /// Above a product of 10^7 for the two sequence lengths, the cap on differences is cut to its
    /// square root to bound the search space.
    /// </summary>
    private const double TOO_LONG = 10000000;
    private const double POW_LIMIT = 1.5;
    private int max_differences;
    private int[][] result;
    private readonly ILCSInput input;


		/// <summary>
		/// Finds the longest common subsequence of both sequences of the given input.
		/// </summary> 
		/// <param name="input"> the sequences and compare method </param>
		/// <returns> a new LCS holding the indices of the common subsequence </returns>
		public static LCS lcs(ILCSInput input) {
			return new LCS(input);
		}

		/// <summary>
		/// All matching work happens here, eagerly; the stored input is only handed back by
		/// getInput.
		/// </summary>
		protected LCS(ILCSInput input) {
			this.input = input;
			result = longestCommonSubsequence(input);
		}

		/// <summary>
		/// Returns the length of the longest common subsequence.
		/// </summary>
		public int length() {
			int count = 0;
			if (result[0] != null) {
				foreach (int matched in result[0]) {
					if (matched != -1) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the indices of the longest common subsequence inside the first sequence.
		/// </summary>
		public int[] getLCSIndices1() {
			// Slot i holds i when element i of the first sequence is matched and -1 when it is
			// not.
			return result[0];
		}

		/// <summary>
		/// Returns the indices of the longest common subsequence inside the second sequence.
		/// </summary>
		public int[] getLCSIndices2() {
			// Slot i holds the index in the second sequence matched to element i of the first
			// sequence, or -1. This row is indexed by positions of the first sequence, not the
			// second.
			return result[1];
		}

		/// <summary>
		/// Marks the common prefix, the common suffix and a longest common subsequence between them
		/// as matching.
		/// </summary>
		/// <param name="input"> The sequences and compare method. </param>
		/// <returns></returns>
		private int[][] longestCommonSubsequence(ILCSInput input) {
			int L1len = input.length1();
			int L2len = input.length2();

			// When either sequence is empty, both rows of the returned array are null, not empty
			// arrays. Callers of the index getters must handle null.
			if (L1len == 0 || L2len == 0) { // degenerate case, one or both files empty
				return new int[2][];
			}
			// Half the total length, rounded up: lengths 3 and 4 give (3 + 4 + 1) / 2 = 4. The
			// value is kept in a field, not a local.
			max_differences = (L1len + L2len + 1) / 2; // default, but may be overridden below

			// For bigger change index (i.e. noticeably different sequences),
			//	we need to limit the search space to save memory. We switch 
			//	to a square root upper cap on the allowed differences.
			if ((double)L1len * (double)L2len > TOO_LONG) { // N * M > 10^7
				// Example: 5000 and 3000 lines give a product of 1.5 * 10^7. The cap starts at
				// (5000 + 3000 + 1) / 2 = 4000, and the truncated square root makes it 63.
				max_differences = (int)Math.Pow((double)max_differences, 0.5); // square root
			}

			// array for returning result. The first array (0) represents the file 1 and
			// the second array (1) the file 2.
			int[][] result = new int[2][];
			result[0] = new int[L1len];
			result[1] = new int[L1len];

			// initialize result array to not matching state
			int ind;
			// The loop body is empty. Every slot of both rows is set to -1 in the iterator clause,
			// walking from the end.
			for (ind = L1len - 1; ind >= 0; result[0][ind] = result[1][ind] = -1, ind--) ;

			// strip off common prefix and suffix
			int to;
			int len = Math.Min(L1len, L2len);

			// The prefix stops at the first mismatch or at the end of the shorter sequence. Prefix
			// positions map to themselves in both rows.
			for (to = 0; to < len && input.match(input.get1(to), input.get2(to)); to++) {
				result[0][to] = to;
				result[1][to] = to;
			}

			int suffix1;
			int suffix2;
			// The lower bound `to` keeps the suffix from reclaiming elements already taken by the
			// prefix. Example: "abc" against "abxc" gives a prefix of 2 (to = 2). The suffix then
			// matches c at 2 and 3, so row 1 gets 3 at slot 2 and the walk stops at suffix1 = 1.
			for (suffix1 = L1len - 1, suffix2 = L2len - 1; suffix1 >= to && suffix2 >= to && input.match(input.get1(suffix1), input.get2(suffix2)); suffix1--, suffix2--) {
				result[0][suffix1] = suffix1;
				result[1][suffix1] = suffix2;
			}

			// Elements between the prefix and the suffix are matched by the recursive search.
			int[,] V = new int[2, 2 * max_differences + 2];
			int[] snake = new int[3];
			lcs_rec(input, to, suffix1, to, suffix2, V, snake, result);
			return result;
		}

		/// <summary>
		/// Compacts the given lcs (long common subsequence) array from a special start,end arrays.
		/// Each group of -1 values will be represented only by their start index in the lcs array.
		/// Also shift the lcs values to the right to include first partial match group at the beginning. 
		/// </summary>
		/// <param name="lcs"> the array to compact and shift </param>
		/// <param name="len"> final length of the compacted array </param>
		/// <param name="input"> the sequences handler </param>
		/// <param name="firstSeq"> use first sequence of input if true, or second if false </param>
		/// <returns></returns>
		private int[] compactAndShiftLCS(int[] lcs, int len, ILCSInput input, bool firstSeq) {

			int[] lShiftedLcs = new int[len];
			if (len == 0) {
				return lShiftedLcs;
			}
			int ind = 0;

			// find first LCS value
			while (lcs[ind] == -1) {
				ind++;
			}

			// initialize first group (both manipulations needed for shifting and getting partial first afterward)
			lShiftedLcs[0] = lcs[ind++];
			int lcsInd = 1;
			for (; lcsInd < len; lcsInd++) {
				while (lcs[ind] == -1) {
					ind++;
				}

				if (firstSeq ?
						input.match(input.get1(lShiftedLcs[lcsInd - 1] + 1), input.get1(lcs[ind])) :
						input.match(input.get2(lShiftedLcs[lcsInd - 1] + 1), input.get2(lcs[ind]))) {
					lShiftedLcs[lcsInd] = lShiftedLcs[lcsInd - 1] + 1;
				}
				else {
					lShiftedLcs[lcsInd] = lcs[ind];
				}
				ind++;
			}

			return lShiftedLcs;
		}

		/// <summary>
		/// Recursive method to compute longest common subsequence using a greedy algorithm.
		/// This method stops and return the most progress found when the layer of recursion 
		/// exceeds the max_differences value defined in the lcs algorithm. Some difference from the original algorithm:
		///  1. Use two different lower limits for each sequence instead for a single one.
		///  2. Don't find and return the middle snake, instead fill LCS by reference on the fly.
		///  3. The middle snake is returned by reference instead of the last recursion, but the last one is logically the same as middle snake.
		///  4. Return only the total length of LCS found (not all the recursions).
		/// 
		///  D. S. Hirschberg. A linear space algorithm for computing maximal common subsequences. Commun. ACM, 18(6):341-343, 1975.
		///  Bergroth, L., Hakonen, H. and Raita, T.. A Survey of Longest Common Subsequence Algorithms. SPIRE. 39-48. 2000
		/// </summary>
		/// <param name="input">  the two sequences</param>
		/// <param name="bottoml1"> the lowest index from L1 to compare </param>
		/// <param name="topl1"> the highest index from L1 to compare </param>
		/// <param name="bottoml2"> the lowest index from L2 to compare </param>
		/// <param name="topl2">the highest index from L2 to compare </param>
		/// <param name="V"> the cached forward array (1st row) and backforward array (2nd row) </param>
		/// <param name="snake"> for returning middle snake: first_middle index (forward order), second_middle index (forward order), and snake length result. </param>
		/// <param name="lcs"> the lcs result (ready to be compacted) and return by reference all the long common subsequences found between the two sequences </param>
		/// <returns> the length of the longest common subsequence in the current chunk of both sequence (for the caller to keep track) </returns>
		private int lcs_rec(ILCSInput input, int bottoml1, int topl1, int bottoml2, int topl2, int[,] V, int[] snake, int[][] lcs) {

			if (bottoml1 > topl1 || bottoml2 > topl2) {
				return 0;
			}

			int D = find_middle_snake(input, bottoml1, topl1, bottoml2, topl2, V, snake);// call the greedy algorithm main method,
			// and obtain at absolute index the next snake (in snake array), based on current chunk of each sequence

			int ss_length = snake[2]; // embedded middle snake length (chunk index)
			int first_middle = snake[0]; // start of the first segment of matching sequence (in seq1 )
			int second_middle = snake[1]; // start of the corresponding matching sequence (in seq2)

			// fill the array of common sequence found (cumulative result).
			for (int ind = 0; ind < ss_length; ind++) {
				lcs[0][first_middle + ind] = first_middle + ind; // cumulative common sequences between the two chunk
				lcs[1][first_middle + ind] = second_middle + ind;
			}
			if (D > 1) {
				int result = lcs_rec(input, bottoml1, first_middle - 1, bottoml2, second_middle - 1, V, snake, lcs) +
						ss_length +
						lcs_rec(input, first_middle + ss_length, topl1, second_middle + ss_length, topl2, V, snake, lcs);
				return result;
			}
			else if (D == 1) { // just one difference, so the common prefix is added directly
				int min_first_second = Math.Min(first_middle - bottoml1, second_middle - bottoml2);

				for (int ind = 0; ind < min_first_second; ind++) {
					lcs[0][bottoml1 + ind] = bottoml1 + ind; // cumulative common sequences between the two chunk
					lcs[1][bottoml1 + ind] = bottoml2 + ind;
				}
				return min_first_second + ss_length;
			}
			else { // D == 0 (no difference to report)
				return ss_length;
			}
		}

		/// <summary> Given the range to search in both sequences, computes the length
		/// of the minimal edit script, as well as the position of the middle snake.
		/// </summary>
		private int find_middle_snake(ILCSInput input, int bottoml1, int topl1, int bottoml2, int topl2, int[,] V, int[] snake) {

			int N = (topl1 - bottoml1) + 1;
			int M = (topl2 - bottoml2) + 1;
			int delta = N - M;
			bool isOddDelta;

			if ((delta & 1) == 1) {
				isOddDelta = false;
			}
			else {
				isOddDelta = true;
			}
			int limit = Math.Min(max_differences, (N + M + 1) / 2);

			int forwardOdd;

			if ((M & 1) == 1) {
				forwardOdd = 1;
			}
			else {
				forwardOdd = 0;
			}

			int backwardOdd;

			if ((N & 1) == 1) {
				backwardOdd = 1;
			}
			else {
				backwardOdd = 0;
			}
			int minForward = -M;

			int maxForward = N;

			int minBackward = -N;

			int maxBackward = M;
			V[0, limit + 1] = 0;
			V[1, limit - 1] = N;
			// first phase of the search
			for (int dpath = 0; dpath <= limit; dpath++) {
				// forward part of execution===========================================================================
				// Scan an diagonal from the bottom or under limit
				int Kmin_dpath = Math.Max(forwardOdd + minForward, -dpath);
				// until the top or above+1 limit (every second diagonal)
				int Kmax_dpath = Math.Min(maxForward, dpath);
				forwardOdd = 1 - forwardOdd; // inversion of odd to not_odd (-> for now and next loop 'dpath')

				for (int K_path_scanning = Kmin_dpath; K_path_scanning <= Kmax_dpath; K_path_scanning = K_path_scanning + 2) {
					int m;
					if (K_path_scanning == -dpath || K_path_scanning < dpath && V[0, limit + K_path_scanning - 1] < V[0, limit + K_path_scanning + 1]) {
						m = V[0, limit + K_path_scanning + 1];
					}
					else {
						m = V[0, limit + K_path_scanning - 1] + 1;
					}
					int n = m - K_path_scanning;
					snake[0] = m + bottoml1;
					snake[1] = n + bottoml2;
					snake[2] = 0; // reset value for next synthesis
					while (m < N && n < M && input.match(input.get1(m + bottoml1), input.get2(n + bottoml2))) {
						m++;
						n++;
						snake[2] += 1;
					}
					V[0, limit + K_path_scanning] = m; // update forward cache
					if (!isOddDelta && K_path_scanning >= delta - (dpath - 1) && K_path_scanning <= delta + (dpath - 1) && m >= V[1, limit + K_path_scanning - delta]) {
						return 2 * dpath - 1;
					}
					// verify if outsiders after one step
					if (m >= N && maxForward > K_path_scanning - 1) {
						maxForward = K_path_scanning - 1;
					}
					else if (n >= M) {
						minForward = K_path_scanning + 1;
						forwardOdd = 0;
					}
				}
				// backward part of execution=================================================================
				// Scan an diagonal from the bottom or under limit
				int Kmin_dpath_b = Math.Max(backwardOdd + minBackward, -dpath);
				// until the top or above limit (every second diagonal)
				int Kmax_dpath_b = Math.Min(maxBackward, dpath);
				backwardOdd = 1 - backwardOdd; // inversion of odd to not_odd (-> for now and next loop 'dpath')

				for (int K_path_scanning_b = Kmin_dpath_b; K_path_scanning_b <= Kmax_dpath_b; K_path_scanning_b = K_path_scanning_b + 2) {

					int m2;
					if (K_path_scanning_b == dpath || K_path_scanning_b != -dpath && V[1, limit + K_path_scanning_b - 1] < V[1, limit + K_path_scanning_b + 1]) {
						m2 = V[1, limit + K_path_scanning_b - 1];
					}
					else {
						m2 = V[1, limit + K_path_scanning_b + 1] - 1;
					}
					int n2 = m2 - K_path_scanning_b - delta;
					snake[2] = 0;// reset index for next synthesis
					while (m2 > 0 && n2 > 0 && input.match(input.get1(m2 - 1 + bottoml1), input.get2(n2 - 1 + bottoml2))) {
						m2--;
						n2--;
						snake[2] += 1;
					}
					V[1, limit + K_path_scanning_b] = m2; // update backward cache
					if (isOddDelta && K_path_scanning_b >= -delta - dpath && K_path_scanning_b <= dpath - delta && m2 <= V[0, limit + K_path_scanning_b + delta]) {
						snake[0] = bottoml1 + m2;
						snake[1] = bottoml2 + n2;
						return 2 * dpath;
					}
					// verify if outsiders after one step
					if (m2 <= 0) {
						minBackward = K_path_scanning_b + 1;
						backwardOdd = 0;
					}
					else if (n2 <= 0 && maxBackward > K_path_scanning_b - 1) {
						maxBackward = K_path_scanning_b - 1;
					}
				} // run a diagonal from the bottom to the top for every step (dpath), forward and backward
			} // run dpath steps (difference) until a solution is found

			// reached max_differences: choose the point that maximizes progress to divide the chunks
			int[] most_progress = findMostProgress(M, N, limit, V);
			snake[0] = bottoml1 + most_progress[0];
			snake[1] = bottoml2 + most_progress[1];
			snake[2] = 0;
			return 5;
		}

		/// <summary> Scans all forward and backward diagonals and returns the median of the
		/// candidates with the most progress found.
		/// </summary>
		private static int[] findMostProgress(int M, int N, int limit, int[,] V) {

			int delta = N - M;

			int Kmin_forward;
			if ((M & 1) == (limit & 1)) {
				Kmin_forward = Math.Max(-M, -limit);
			}
			else {
				Kmin_forward = Math.Max(1 - M, -limit);
			}

			int Kmax_forward = Math.Min(N, limit);

			int Kmin_backward;
			if ((N & 1) == (limit & 1)) {
				Kmin_backward = Math.Max(-N, -limit);
			}
			else {
				Kmin_backward = Math.Max(1 - N, -limit);
			}
			int Kmax_backward = Math.Min(M, limit);

			int len; // count candidates

			int[][] candidates = new int[(Math.Max(Kmax_forward - Kmin_forward, Kmax_backward - Kmin_backward) / 2) + 1][];
			for (int i = 0; i < candidates.Length; i++) {
				candidates[i] = new int[3];
			}

			// forward part of execution: fill candidates throw diagonal K_path (k=path)
			len = 0;
			for (int K_path = Kmin_forward; K_path <= Kmax_forward; K_path = K_path + 2) {
				int A = V[0, limit + K_path]; // Absolute index of file 1
				int B = A - K_path; // file 2
				if (A <= N && B <= M) { //filter
					int actual_progress = A + B;
					if (actual_progress > candidates[0][2]) {
						len = 0; // reset the length for overriding all candidates
						candidates[0][0] = A;
						candidates[0][1] = B;
						candidates[0][2] = A + B;
					}
					else if (actual_progress == candidates[0][2]) {
						len++;
						candidates[len][0] = A;
						candidates[len][1] = B;
						candidates[len][2] = A + B;
					}
				}
			}

			// backward part of execution: fill candidates throw diagonal (k=delta-path)
			bool isForwardCandidates = true; // find at least one forward candidate
			for (int K_path_delta = Kmin_backward; K_path_delta <= Kmax_backward; K_path_delta = K_path_delta + 2) {
				int B = V[1, limit + K_path_delta]; // Absolute index of file 1 (as V[0, index] as A)
				int A = B - K_path_delta - delta; // Absolute index of file 2 (as V[0, index - delta] as B)
				if (B >= 0 && A >= 0) { //filter
					int actual_progress = (N - B) + (M - A); // find the reverse position from back to top
					if (actual_progress > candidates[0][2]) {
						len = 0; // reset the length for overriding all candidates
						isForwardCandidates = false;
						candidates[0][0] = B;
						candidates[0][1] = A;
						candidates[0][2] = actual_progress;
					}
					else if (actual_progress == candidates[0][2] && !isForwardCandidates) {
						len++;
						candidates[len][0] = B;
						candidates[len][1] = A;
						candidates[len][2] = actual_progress;
					}
				}
			}

			// Median choice between thoses candidates (better progress found).
			int alwaysPositivesCandidate = len / 2;
			return candidates[alwaysPositivesCandidate];
		}

		public ILCSInput getInput() {
			return input;
		}
	}
}
