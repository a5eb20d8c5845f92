/*
 * Converts between raw 8-bit MAP sensor bytes, volts, inHg and psi for five sensor codes, and
 * builds the matching HondaEcu subclass from a rom file. Each conversion is linear around the
 * sensor's crossover voltage, with raw = volts * 255 / 5. Psi grows as volts rise above the
 * crossover, and inHg grows as volts fall below it.
 */
using System.IO;

namespace RomRep{
public class Engine {
    public Engine(){
	}
    /// <summary>
    /// ReadBytes returns fewer than size bytes when the file is shorter, which getRom checks
    /// against headlen.
    /// </summary>
    public static byte[] getFile(string fname, int size) {
	BinaryReader br = null;
	byte[] ret = null;
	br = new BinaryReader(new FileStream
			      (fname, System.IO.FileMode.Open));
	
	ret = br.ReadBytes(size);
	br.Close();
	return ret;
    }

    /* Factory method */
    public static HondaEcu getRom(string fname, int size) {
	byte[] thefile = null;
	HondaEcu ret = null;

	thefile = getFile(fname, size);
	if(thefile == null || thefile.Length < HondaEcu.headlen) {
	    return null;
	}
	byte[] header = new byte[HondaEcu.headlen];
	header.Initialize();

	for(int i = 0; i < HondaEcu.headlen; i++) {
	    header[i] = thefile[i];
	}

	// First match wins, so the order of these checks decides the class for a rom that several
	// validators accept. The Dev and ITB checks look at the whole file, the others only at the
	// first headlen bytes. The result is null when none matches.
	if(JdmPw0Dev.validate(thefile)) {
	    ret = new JdmPw0Dev(thefile, size);
	}
	else if(JdmPw0.validate(header)) {
	    ret = new JdmPw0(thefile, size);
	}
	else if(Obd0Pr3.validate(header)) {
	    ret = new Obd0Pr3(thefile, size);
	}
	else if(JdmPr3Dev.validate(thefile)) {
	    ret = new JdmPr3Dev(thefile, size);
	}
	else if(JdmPr3ITB.validate(thefile)) {
	    ret = new JdmPr3ITB(thefile, size);
	}
	else if(JdmPr3.validate(header)) {
	    ret = new JdmPr3(thefile, size);
	}
	else if(EuroPw0Dev.validate(thefile)) {
	    ret = new EuroPw0Dev(thefile, size);
	}
	else if(EuroPw0.validate(header)) {
	    ret = new EuroPw0(thefile, size);
	}
	else if(GhdPm6.validate(header)) {
	    ret = new GhdPm6(thefile, size);
	}
	else if(Pm6.validate(header)) {
	    ret = new Pm6(thefile, size);
	}
	return ret;
    }

    public static unsafe sbyte * intToBin(int v) {
	sbyte * ret = (sbyte*)0;
	return ret;
    }



    public static double voltsToPsi(double volts, int sensor) {
	double ret = 0;
	if(sensor == 1) {
	    ret = (volts - 2.5)/0.171;
	}
	else if(sensor == 2) {
	    ret =  (volts - 2.0)/0.13612;
	}
	else if(sensor == 4) {
	    ret =  (volts - 1.864)/0.14069;
	}
	else if(sensor == 3) {
	    ret =  (volts - 1.6)/0.1156;
	}
	else {
	    ret = (volts - 2.8)/0.18707;
	}
	return ret;
    }

    public static int voltsToInHg(double volts, int sensor) {
	int ret = 0;	
	if(sensor == 1) {
	    ret =  (int)((volts - 2.5)/-0.084);
	}
	else if(sensor == 2) {
	    ret =  (int)((volts - 2.0)/-0.0668);
	}
	else if(sensor == 4) {
	    ret =  (int)((volts - 1.864)/-0.0689);
	}
	else if(sensor == 3) {
	    ret =  (int)((volts - 1.6)/-0.0535);
	}
	else {
	    ret = (int)((volts - 2.8)/-0.094);
	}
	return ret;
    }

    public static int psiToRaw(double psi, int sensor) {
	int ret = 0;
	if(sensor == 1) {
	    double val = psi*0.171+2.5;
	    // Inverse of voltsToPsi, truncated and clamped to 0..255: sensor 0 at 10 psi gives 4.671
	    // V, and (int)238.2 = 238.
	    ret = (int)(val * 255 / 5);
	}
	else if(sensor == 2) {
	    double val = psi*0.13612+2.0;
	    ret = (int)(val * 255 / 5);
	}
	else if(sensor == 4) {
	    double val = psi*0.14069+1.864;
	    ret = (int)(val * 255 / 5);
	}
	else if(sensor == 3) {
	    double val = psi*0.1156+1.6;
	    ret = (int)(val * 255 /5);
	}
	else {
	    double val = psi*0.18707+2.8;
	    ret = (int)(val * 255 /5);
	}
	if(ret > 255) {
	    ret = 255;
	}
	if(ret < 0) {
	    ret = 0;
	}
	return ret;
    }

    public static int inHgToRaw(int inhg, int sensor) {
	int ret = 0;
	if(sensor == 1) {
	    double val = inhg*-0.084+2.5;
	    ret = (int)(val * 255 / 5);
	}
	else if(sensor == 2) {
	    double val = inhg*-0.0668+2.0;
	    ret = (int)(val * 255 / 5);
	}
	else if(sensor == 4) {
	    double val = inhg*-0.0689+1.864;
	    ret = (int)(val * 255 / 5);
	}
	else if(sensor == 3) {
	    double val = inhg*-0.0535+1.6;
	    ret = (int)(val * 255 /5);
	}
	else {
	    double val = inhg*-0.094+2.8;
	    ret = (int)(val * 255 /5);
	}
	if(ret > 255) {
	    ret = 255;
	}
	if(ret < 0) {
	    ret = 0;
	}
	return ret;
    }


    /// <summary>
    /// Out-of-range raw values are clamped, so the result always lies between 0 and 5 volts; raw
    /// 128 gives 2.51 V.
    /// </summary>
    public static double rawToVolts(int raw) {
	if(raw < 0) {
	    raw = 0;
	}
	if(raw > 255) {
	    raw = 255;
	}
	double ret = raw * 5.0 / 255;
	return ret;
    }

    public static double rawToAfr(int raw, double[] volts, double[] afr) {
	int index;
	double interp = 0;
	double range;
	bool neg;
	double error;
	double val = rawToVolts(raw); // voltage
	error = 0.0;
	// Requires volts in descending order, with val below volts[0] and some later entry at or under
	// val; the loop stops at the first index whose voltage is not above val.
	for(index = 0; val < volts[index] ; index++) {
	    ; // do nothing	    
	}
	neg = false;
	error = val - volts[index];
	range = volts[index-1] - volts[index];
	interp = afr[index] - afr[index-1];
	if(interp < 0) {
	    neg = true;
	}
	// Linear interpolation between entries index-1 and index: at val = volts[index] the result is
	// afr[index], and at val = volts[index-1] it is afr[index-1].
	interp = (interp*error)/range;
	if(neg) {
	    interp = afr[index] - interp;
	}
	else {
	    interp = afr[index] - interp;
	}	
	return interp;
    }
}
}
