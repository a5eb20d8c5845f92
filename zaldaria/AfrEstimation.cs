/*
 * Holds one afr estimate together with a step count and a source direction; all three are set in
 * the constructor and only read afterwards.
 */
namespace zaldaria {
	public class AfrEstimation {
		protected double afr;
		protected int fromdirection;
		protected int steps;


		public AfrEstimation(double eafr, int step, int fromdir) {
			afr = eafr;
			fromdirection = fromdir;
			steps = step;
		}

		public double getAfr() { return afr; }
		public int getDirection() { return fromdirection; }
		public int getSteps() { return steps; }
	};


}
