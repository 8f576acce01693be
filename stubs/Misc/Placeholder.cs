// Stand-ins for outside products: see README.
