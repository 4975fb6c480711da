#!/usr/bin/env python3
"""Rewrites NotBuilt.props: starting from every src/ file but the repeats (build/Repeats.props: another
copy of each is built), builds Game.csproj and leaves out each src/ file that reports a compile error,
until the rest builds. Errors outside src/ stop it."""
import os, re, subprocess, sys

top = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
os.chdir(top)
ERR = re.compile(r'^(.*?)\((\d+),\d+\): error (CS\d+): (.*?) \[')
repeats = open('build/Repeats.props').read()
out = set()

def write():
    rows = ''.join('    <Compile Remove="%s" />\n' % p for p in sorted(out))
    with open('NotBuilt.props', 'w') as f:
        f.write('<Project>\n'
                '  <!-- The src/ files not yet built: each still lacks something that it uses. -->\n'
                '  <ItemGroup>\n%s  </ItemGroup>\n</Project>\n' % rows)

while True:
    write()
    r = subprocess.run(['dotnet', 'build', 'Game.csproj', '-nologo', '-v', 'q', '-clp:NoSummary;ErrorsOnly'],
                       capture_output=True, text=True)
    bad, other = set(), []
    for line in r.stdout.splitlines():
        m = ERR.match(line.strip())
        if not m:
            continue
        p = os.path.relpath(m.group(1), top).replace(os.sep, '/')
        (bad.add(p) if p.startswith('src/') else other.append(line.strip()))
    if other:
        print('\n'.join(sorted(set(other))[:50]))
        sys.exit('errors outside src/: mend them first')
    if not bad:
        if r.returncode != 0:
            print(r.stdout[-3000:])
            sys.exit('build failed without a src/ error')
        break
    out |= bad
    print('left out %d more (%d in all)' % (len(bad), len(out)), flush=True)
total = sum(1 for d, _, fs in os.walk('src') for f in fs if f.endswith('.cs'))
print('built %d of %d src/ files' % (total - len(out) - repeats.count('<Compile'), total))
