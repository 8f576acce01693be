// Stand-in for NGUI: see README.

